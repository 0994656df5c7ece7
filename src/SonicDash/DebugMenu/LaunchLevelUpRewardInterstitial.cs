/*
 * Debug button that queues one sample level-up reward interstitial for each of five kinds
 * (character, feature, multiplier upgrade, prize box and combo) on the progress ladder manager. It
 * then asks the manager to show them. Every entry reuses the same display strings and Tails as its
 * character. Only the feature entry points at a menu page. Awake also gives the button a label
 * string.
 */
using UnityEngine;
using SonicDash.Constants;
using Totem;
using SonicDash.UI;
using SonicDash.Progress;

namespace SonicDash.DebugMenu
{
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class LaunchLevelUpRewardInterstitial : MonoBehaviour
	{

		//-------------------------------------------------------------------------
		public string ButtonText
		{
			get;
			set;
		}

		//-------------------------------------------------------------------------
		public void Click()
		{	
			LevelUpInterstitialDialog.InterstitialRewardType type = LevelUpInterstitialDialog.InterstitialRewardType.Character;
			// All arguments except the type match across every entry, so the entries differ on
			// screen only by reward type and, for one, by menu page.
			ProgressLadderManager.Instance.AddInterstitialListDebug(new LevelUpInterstitialDialog.IntersititialRewardDisplayInfo(type, 0, "+25%", "silver Box", "Tails", "Second Chance", "One extra free revive per run", CharacterDefines.Type.Tails, MenuPageIdentifier.None, null));
			
			type = LevelUpInterstitialDialog.InterstitialRewardType.Feature;
			// This is the only entry with a menu page other than None.
			ProgressLadderManager.Instance.AddInterstitialListDebug(new LevelUpInterstitialDialog.IntersititialRewardDisplayInfo(type, 0, "+25%", "silver Box", "Tails", "Second Chance", "One extra free revive per run", CharacterDefines.Type.Tails, MenuPageIdentifier.landing, null));
			
			type = LevelUpInterstitialDialog.InterstitialRewardType.MultiplierUpgrade;						
			ProgressLadderManager.Instance.AddInterstitialListDebug(new LevelUpInterstitialDialog.IntersititialRewardDisplayInfo(type, 0, "+25%", "silver Box", "Tails", "Second Chance", "One extra free revive per run", CharacterDefines.Type.Tails, MenuPageIdentifier.None, null));
			
			type = LevelUpInterstitialDialog.InterstitialRewardType.PrizeBox;						
			ProgressLadderManager.Instance.AddInterstitialListDebug(new LevelUpInterstitialDialog.IntersititialRewardDisplayInfo(type, 0, "+25%", "silver Box", "Tails", "Second Chance", "One extra free revive per run", CharacterDefines.Type.Tails, MenuPageIdentifier.None, null));
			
			type = LevelUpInterstitialDialog.InterstitialRewardType.Combo;						
			ProgressLadderManager.Instance.AddInterstitialListDebug(new LevelUpInterstitialDialog.IntersititialRewardDisplayInfo(type, 0, "+25%", "silver Box", "Tails", "Second Chance", "One extra free revive per run", CharacterDefines.Type.Tails, MenuPageIdentifier.None, null));

			// Called once, after all five entries are queued.
			ProgressLadderManager.Instance.ShowRewardInterstitials();
		}

		protected virtual void Awake()
		{
			GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
			ButtonText = "Launch LevelUp Reward Interstitial";
		}

	}
}
