/*
 * Rotation helpers as extension methods. One smooths a rotation over time by damping its forward
 * direction; the other rebuilds a rotation from the axis columns of a matrix.
 */
using UnityEngine;


namespace SonicDash.Utils
{
		public static class QuaternionExtensions
		{
				/// <summary>
				/// The caller owns velocity and must keep passing the same variable each frame for
				/// Vector3.SmoothDamp to carry momentum. Only the forward direction is damped, and
				/// the result is rebuilt with world up, so any roll in current or target is
				/// dropped.
				/// </summary>
				public static Quaternion SmoothDamp (this Quaternion current, Quaternion target, ref Vector3 velocity, float smoothTime)
				{
						// A zero smoothTime means no smoothing; the target is returned at once.
						// The equality check also returns early when nothing is left to blend.
						if (smoothTime == 0.0F)
								return target;
			
						if (current == target) {
								return target;
						}

						Vector3 currentDirection = current * Vector3.forward;
						Vector3 targetDirection = target * Vector3.forward;

						Vector3 smoothDampDirection = Vector3.SmoothDamp (currentDirection, targetDirection, ref velocity, smoothTime);
				
						return Quaternion.LookRotation (smoothDampDirection, Vector3.up);
				}
				/// <summary>
				/// In Unity's mRC naming, m02/m12/m22 form column 2 (the local z axis) and
				/// m01/m11/m21 form column 1 (the local y axis). LookRotation then builds the
				/// rotation from those two axes, so the translation column is ignored.
				/// </summary>
				public static Quaternion ExtractRotationFromMatrix(ref Matrix4x4 matrix)
				{
						Vector3 forward;
						forward.x = matrix.m02;
						forward.y = matrix.m12;
						forward.z = matrix.m22;

						Vector3 upwards;
						upwards.x = matrix.m01;
						upwards.y = matrix.m11;
						upwards.z = matrix.m21;

					return Quaternion.LookRotation(forward, upwards);
				}
		}
}
