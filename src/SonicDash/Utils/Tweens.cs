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
			float num = Mathf.Clamp01(ratio);
			if (method == Method.EaseIn)
			{
				num = 1f - Mathf.Sin(Mathf.PI / 2f * (1f - num));
				if (steeperCurves)
				{
					num *= num;
				}
			}
			else if (method == Method.EaseOut)
			{
				num = Mathf.Sin(Mathf.PI / 2f * num);
				if (steeperCurves)
				{
					num = 1f - num;
					num = 1f - num * num;
				}
			}
			else if (method == Method.EaseInOut)
			{
				num -= Mathf.Sin(num * Mathf.PI * 2f) / (Mathf.PI * 2f);
				if (steeperCurves)
				{
					num = num * 2f - 1f;
					float num2 = Mathf.Sign(num);
					num = 1f - Mathf.Abs(num);
					num = 1f - num * num;
					num = num2 * num * 0.5f + 0.5f;
				}
			}
			else if (method == Method.BounceIn)
			{
				num = BounceLogic(num);
			}
			else if (method == Method.BounceOut)
			{
				num = 1f - BounceLogic(1f - num);
			}
			return num;
		}

		private static float BounceLogic(float val)
		{
			if (val < 0.363636f)
			{
				val = 7.5625f * val * val;
			}
			else if (val < 0.727272f)
			{
				float num = 7.5625f;
				float num2 = val - 0.545454f;
				val = num2;
				val = num * num2 * val + 0.75f;
			}
			else if (val < 0.90909f)
			{
				float num = 7.5625f;
				float num2 = val - 0.818181f;
				val = num2;
				val = num * num2 * val + 15f / 16f;
			}
			else
			{
				float num = 7.5625f;
				float num2 = val - 0.9545454f;
				val = num2;
				val = num * num2 * val + 63f / 64f;
			}
			return val;
		}
	}
}
