using System;
using UnityEngine;
namespace SonicDash.Splines
{
	public class KnotTrackType : MonoBehaviour
	{
		public enum Type
		{
			Track,
			Gap
		}
		[SerializeField]
		public KnotTrackType.Type m_type;
	}
}
