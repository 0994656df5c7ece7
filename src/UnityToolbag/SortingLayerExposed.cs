using UnityEngine;

namespace UnityToolbag
{
	/// <summary>
	/// This component exposes SortingLayer to be selected.
	/// </summary>
	[AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
	public class SortingLayerExposed : MonoBehaviour
	{

	}
}
