/*
 * Marks a camera pose for CameraController to copy. It carries the field of view to use and a
 * bitmask of the character types it applies to, which isCharacterSupported checks.
 */
using System;
using UnityEngine;
using SonicDash.Utils;
using DataDefines = SonicDash.Constants.CharacterDefines;

namespace SonicDash.Cameras {
	public class CameraProxy : MonoBehaviour {
		[SerializeField, BitMaskNonFlags(typeof(DataDefines.Type))]
		private BitFlags32 m_characterFilter;

		[SerializeField, Range(1, 180)]
		private float m_fieldOfView = 90f;

		public bool isCharacterSupported(DataDefines.Type character) {
			return m_characterFilter.isIndexSet((int)character);
		}

		public float getFieldOfView() {
			return m_fieldOfView;
		}
	}
}
