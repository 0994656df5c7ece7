/*
 * A Shadow that removes itself on Awake during play when SupportedFeatures reports DetailedUI
 * unsupported; outside play mode it always stays.
 */
namespace Lorsalio.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using SonicDash;

	[AddComponentMenu("UI/Effects/Better Shadow", 16)]
	public class BetterShadow : Shadow
	{
		protected override void Awake()
		{
			base.Awake();
			Evaluate();
		}
		
		public void Evaluate()
		{
			if(Application.isPlaying)
				if(!SupportedFeatures.IsFeatureSupported(SupportedFeatures.FeatureType.DetailedUI))
					Destroy(this);
		}
	}
}
