/*
 * Base for components on a camera proxy that control how the view blends into it; subclasses
 * supply the transform and field-of-view blending.
 */
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.Cameras
{
	public abstract class CameraTransition : MonoBehaviour
	{
		[SerializeField]
		[BitMaskNonFlags(typeof(CameraStates))]
		private BitFlags32 m_validTransitionSources = BitFlags32.AllSelectedNonFlags<CameraStates>();

		public bool TransitionInProgress { get;  protected set; }

		public bool IsValidForTransitionFrom(CameraStates state)
		{
			return m_validTransitionSources.isIndexSet((int)state);
		}

		public abstract void Prepare(Camera camera, CameraProxy newProxy);

		public abstract LightweightTransform ProcessTransformTransition(LightweightTransform from, LightweightTransform to);
		public abstract float ProcessFOVTransition(float from, float to);
	}
}
