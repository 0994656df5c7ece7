/*
 * Supplies per-component Vector3 helpers: unclamped interpolation, smoothing that damps each axis
 * separately with its own smooth time through Mathf.SmoothDamp or SmoothDampAngle, and reading a
 * matrix's translation.
 */
using UnityEngine;

namespace SonicDash.Utils
{
	public static class Vector3Extensions
	{
		public static Vector3 LerpUnclamped(this Vector3 from, Vector3 to, float t)
		{
			// t is not clamped, so going from (0,0,0) to (1,0,0) with t = 2 gives (2,0,0).
			return new Vector3(from.x + ((to.x - from.x) * t), from.y + ((to.y - from.y) * t), from.z + ((to.z - from.z) * t));
		}

		public static Vector3 SmoothDampIndependentAxis(this Vector3 current, Vector3 target, ref Vector3 currentVelocity, Vector3 smoothTime)
		{
			// A zero frame delta returns current as it is and leaves the velocity untouched.
			if (Time.deltaTime == 0f)
			{
				return current;
			}
			// The velocity parts are copied out, advanced by each SmoothDamp call and written
			// back, so the caller's velocity carries into the next call.
			float velocity = currentVelocity.x;
			float velocity2 = currentVelocity.y;
			float velocity3 = currentVelocity.z;
			Vector3 zero = Vector3.zero;
			zero.x = Mathf.SmoothDamp(current.x, target.x, ref velocity, smoothTime.x);
			zero.y = Mathf.SmoothDamp(current.y, target.y, ref velocity2, smoothTime.y);
			zero.z = Mathf.SmoothDamp(current.z, target.z, ref velocity3, smoothTime.z);
			currentVelocity.x = velocity;
			currentVelocity.y = velocity2;
			currentVelocity.z = velocity3;
			return zero;
		}

		public static Vector3 SmoothDampAngleIndependentAxis(this Vector3 current, Vector3 target, ref Vector3 currentVelocity, Vector3 smoothTime)
		{
			if (Time.deltaTime == 0f)
			{
				return current;
			}
			float velocity = currentVelocity.x;
			float velocity2 = currentVelocity.y;
			float velocity3 = currentVelocity.z;
			Vector3 zero = Vector3.zero;
			zero.x = Mathf.SmoothDampAngle(current.x, target.x, ref velocity, smoothTime.x);
			zero.y = Mathf.SmoothDampAngle(current.y, target.y, ref velocity2, smoothTime.y);
			zero.z = Mathf.SmoothDampAngle(current.z, target.z, ref velocity3, smoothTime.z);
			currentVelocity.x = velocity;
			currentVelocity.y = velocity2;
			currentVelocity.z = velocity3;
			return zero;
		}

		public static Vector3 ExtractTranslationFromMatrix(ref Matrix4x4 matrix)
		{
			Vector3 result = default(Vector3);
			// m03, m13 and m23 form the fourth column, which holds the translation of a TRS
			// matrix.
			result.x = matrix.m03;
			result.y = matrix.m13;
			result.z = matrix.m23;
			return result;
		}
	}
}
