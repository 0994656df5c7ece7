using UnityEngine;

namespace UnityToolbag
{
	/// <summary>
	/// This attribute exposes SortingLayer to be selected.
	/// </summary>
	public class SortingLayerAttribute : PropertyAttribute { }
}
