/*
 * Eases a progress ratio: the ratio is clamped to 0..1, then one branch per curve reshapes it,
 * optionally steepened, while both bounce shapes share a helper made of four joined parabolas;
 * Linear returns the clamped ratio unchanged.
 */
using UnityEngine;

namespace SonicDash.Utils
{
	public class Tweens : MonoBehaviour
	{
		public enum Method
		{
			Linear,
			EaseIn,
			EaseOut,
			EaseInOut,
			BounceIn,
			BounceOut
		}

		public static float Sample(Method method, float ratio)
		{
			return Sample(method, ratio, false);
		}

		public static float Sample(Method method, float ratio, bool steeperCurves)
		{
			float t = Mathf.Clamp01(ratio);
			if (method == Method.EaseIn)
			{
				// At t = 0.5 this gives 1 - sin(π/4) ≈ 0.293, or ≈ 0.086 when steepened by
				// squaring.
				t = 1f - Mathf.Sin(Mathf.PI / 2f * (1f - t));
				if (steeperCurves)
				{
					t *= t;
				}
			}
			else if (method == Method.EaseOut)
			{
				t = Mathf.Sin(Mathf.PI / 2f * t);
				if (steeperCurves)
				{
					t = 1f - t;
					t = 1f - t * t;
				}
			}
			else if (method == Method.EaseInOut)
			{
				// The endpoints stay fixed because the sine is zero at 0 and 1; at 0.25 this gives
				// 0.25 - 1/(2π) ≈ 0.091.
				t -= Mathf.Sin(t * Mathf.PI * 2f) / (Mathf.PI * 2f);
				if (steeperCurves)
				{
					t = t * 2f - 1f;
					float sign = Mathf.Sign(t);
					t = 1f - Mathf.Abs(t);
					t = 1f - t * t;
					t = sign * t * 0.5f + 0.5f;
				}
			}
			else if (method == Method.BounceIn)
			{
				t = BounceLogic(t);
			}
			else if (method == Method.BounceOut)
			{
				t = 1f - BounceLogic(1f - t);
			}
			return t;
		}

		private static float BounceLogic(float val)
		{
			if (val < 0.363636f)
			{
				val = 7.5625f * val * val;
			}
			else if (val < 0.727272f)
			{
				float coefficient = 7.5625f;
				float offset = val - 0.545454f;
				val = offset;
				val = coefficient * offset * val + 0.75f;
			}
			else if (val < 0.90909f)
			{
				float coefficient = 7.5625f;
				float offset = val - 0.818181f;
				val = offset;
				val = coefficient * offset * val + 15f / 16f;
			}
			else
			{
				float coefficient = 7.5625f;
				float offset = val - 0.9545454f;
				val = offset;
				// At val = 1 this segment gives 7.5625 × 0.04545² + 63/64 ≈ 1, so the curve ends
				// at 1.
				val = coefficient * offset * val + 63f / 64f;
			}
			return val;
		}
	}
}
