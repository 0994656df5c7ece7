/*
 * Animates a displayed XP amount toward the player's real XP, stopping at each level threshold,
 * and supplies the progress bar value, level-up flags and multiplier text to other UI. Update
 * advances m_currentExperience at a growing speed unless a pause counter holds it; load and debug
 * events resync it with the saved animated XP. When a menu page closes, it may send the menu to
 * the progress ladder page if the real XP is a level ahead of the animated XP. Before load
 * completes, it clamps loaded XP to the ladder's maximum.
 */
using System;
using UnityEngine;
using SonicDash.Constants;
using SonicDash.Gameplay;
using SonicDash.Core;
using SonicDash.UI;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Progress;
using SonicDash.World;
using SonicDash.UI.General;

namespace SonicDash.UI.Content
{
    public class XPProgressManager : MonoSingleton<XPProgressManager>
    {
        public float m_initialProgressSpeed = 50f;
        public float m_progressAcceleration = 50f;

        private float m_currentExperience;
        private float m_currentProgressSpeed = 1;
        private float m_timeIncreasingXP;

        public bool LevelUpPending { get; private set; }
        /// <summary>
        /// Set when this class sends the menu to the ladder page for a level up. Cleared when that
        /// page closes after the global multiplier has risen.
        /// </summary>
        private bool m_levelUpScreenPending = false;

        public static bool LevelUpShownSinceLastRun { get; private set; }

        private float m_previousLevelMultiplier;

        private bool m_bPaused;
        /// <summary>
        /// Count of outstanding pause requests from OnPauseXP. m_bPaused follows it, except where
        /// load and debug events clear the flag directly.
        /// </summary>
        private int m_pauseRequestCounter;

        public float ProgressBarValue()
        {
            if (LevelUpPending)
            {
                return 1.0f;
            }

            int currentLevel = ProgressLadderManager.Instance.GetLevelForXp((int)m_currentExperience);

            int previousLevelXp = 0;
            if (currentLevel != 0)
            {
                previousLevelXp = ProgressLadderManager.Instance.GetXpForLevel(currentLevel - 1);
            }

            int currentLevelXp = ProgressLadderManager.Instance.GetXpForLevel(currentLevel);

            float currentProgress = (m_currentExperience - previousLevelXp);
            float requiredProgress = (currentLevelXp - previousLevelXp);
            // Gives the fraction of the way through the current level band. With thresholds 1000
            // and 2500 and 1600 displayed XP, the result is 600 / 1500 = 0.4. Level 0 uses 0 as
            // its lower threshold.
            float normalisedProgress = currentProgress / requiredProgress;

            return normalisedProgress;
        }

        public float ProgressBarCurrentExperience()
        {
            return m_currentExperience;
        }

        public int LevelMultiplierAsPercentageInt(float globalMultiplier)
        {
            // Turns a multiplier into a whole percentage above 1, with the int cast truncating
            // toward zero: 1.5 gives 50, shown as "+50%".
            float percent = (globalMultiplier - 1.0f) * 100;
            return ((int)percent);
        }

        public string LevelMultiplierAsPercentageString(float globalMultiplier)
        {
            return string.Format("+{0}%", LevelMultiplierAsPercentageInt(globalMultiplier).ToString());
        }

        public string GlobalMultiplierAsPercentageString()
        {
            return LevelMultiplierAsPercentageString(PlayerState.Instance.GlobalMultiplier);
        }

        public string LevelMultiplierAsMultiplierString(float globalMultiplier)
        {
            return string.Format("x{0}", globalMultiplier.ToString());
        }

        public string GlobalMultiplierAsMultiplierString()
        {
            return string.Format("x{0}", (PlayerState.Instance.GlobalMultiplier + TurboCharger.Instance.GetCurrentTurboChargeAdditionalMultiplier()).ToString());
        }

        void OnEnable()
        {
            m_currentProgressSpeed = m_initialProgressSpeed;
            HLEventDispatch.RegisterInterest("OnPauseXP", this);
            HLEventDispatch.RegisterInterest("PlayerStatePreLoadCompleteCheck", this);
            HLEventDispatch.RegisterInterest("PlayerStateCreated", this);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
            
            HLEventDispatch.RegisterInterest("OnPauseCounterReset", this);
            HLEventDispatch.RegisterInterest("MenuSystemPageClosed", this);
            HLEventDispatch.RegisterInterest("DebugXPValueTweaked", this);
            HLEventDispatch.RegisterInterest("StartRunning", this);
        }

        void Event_PlayerStatePreLoadCompleteCheck(PlayerState state)
        {
            // Check if our loaded XP is higher than the max XP, in which case set the XP
            int newXP = Math.Min(state.XP, ProgressLadderManager.Instance.GetMaxXP());
            // Rewrites only saved XP that is above the ladder's maximum. It then raises the global
            // multiplier to the level's value if that is higher, never lowers it, and raises
            // OnIncreaseXPLevel.
            if (state.XP != newXP)
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("XP Load Adjusted"))
                {
                    writer.PlayerState.SetXP(newXP);

                    float currentGlobalMultiplier = state.GlobalMultiplier;
                    float levelGlobalMultiplier = ProgressLadderManager.Instance.GetGlobalMultiplierForLevel(state.GetXPLevel);
                    float higherMultiplier = Mathf.Max(currentGlobalMultiplier, levelGlobalMultiplier);

                    if (levelGlobalMultiplier > currentGlobalMultiplier)
                        writer.PlayerState.SetGlobalMultiplier(higherMultiplier);

                    HLEventDispatch.GenerateEvent("OnIncreaseXPLevel");
                }
            }
        }

        void Event_PlayerStateCreated(PlayerStateWriter writer)
        {
            m_bPaused = false;
        }

        void Event_PlayerStateLoadComplete(PlayerState state)
        {
            // Resyncs the displayed XP with the saved animated amount and clears the pending flag.
            // The pause counter is left unchanged, so the next OnPauseXP recomputes m_bPaused from
            // it.
            m_currentExperience = state.ProgressLadderAnimatedXPAmount;
            m_bPaused = false;
            LevelUpPending = false;
        }

        void Event_DebugXPValueTweaked()
        {
            m_currentExperience = PlayerState.Instance.ProgressLadderAnimatedXPAmount;
            m_bPaused = false;
            LevelUpPending = false;
        }
        
        void Update()
        {
            if (m_bPaused)
                return;

            if (PlayerState.Instance == null)
                return;

            int currentAnimatedXP = PlayerState.Instance.ProgressLadderAnimatedXPAmount;

            // Get the level which already plays the animations upon loading  
            int currentXPLevel = ProgressLadderManager.Instance.GetLevelForXp(currentAnimatedXP);

            // Get the next level
            int nextLevel = ProgressLadderManager.Instance.GetXpForLevel(currentXPLevel);

            // This is the XP value that we are moving towards
            int targetXP = Math.Min(nextLevel, PlayerState.Instance.XP);
            // nextLevel holds an XP threshold, not a level. The target is the lower of that
            // threshold and the real XP, so the animation stops at each threshold. A level up is
            // pending once the displayed XP reaches a threshold that is not the ladder maximum.
            LevelUpPending = ((int)m_currentExperience >= nextLevel) && nextLevel != ProgressLadderManager.Instance.GetMaxXP();

            // Animate the XP only if we haven't reached the target yet
            if ((int)m_currentExperience < targetXP)
            {
                m_timeIncreasingXP += Time.deltaTime;

                // Each frame the speed grows by the acceleration times the time spent animating,
                // so it climbs faster the longer it runs. With 50 and 50 and 0.1 s frames, the
                // speed goes 55 then 65, adding 5.5 then 6.5 XP.
                m_currentProgressSpeed += m_progressAcceleration * m_timeIncreasingXP;
                
                m_currentExperience += m_currentProgressSpeed * Time.deltaTime;
                
                if ((int)m_currentExperience >= targetXP)
                {
                    m_currentProgressSpeed = m_initialProgressSpeed;
                    m_currentExperience = targetXP;
                } 

            }else{
                m_timeIncreasingXP = 0;
            }
        }

        void Event_OnPauseXP(bool bPaused)
        {
            if (bPaused)
            {
                // Pauses nest: two true calls and one false call leave the counter at 1, so it
                // stays paused. Extra false calls cannot push the counter below 0.
                ++m_pauseRequestCounter;
            }
            else if(m_pauseRequestCounter > 0)
            {
                --m_pauseRequestCounter;
            }
            
            if (m_pauseRequestCounter == 0)
            {
                m_bPaused = false;
            } else {
                m_bPaused = true;
            }    
        }

        void Event_OnPauseCounterReset()
        {
            m_pauseRequestCounter = 0;
            m_bPaused = false;
        }

        void Event_MenuSystemPageClosed(MenuPage currentPage)
        {
            // if we are closing the main menu and there is a pending level up, we'll move to the level up screen
            int currentLevel = ProgressLadderManager.Instance.GetLevelForXp(PlayerState.Instance.ProgressLadderAnimatedXPAmount);
            int nextLevel = ProgressLadderManager.Instance.GetLevelForXp(PlayerState.Instance.XP);
            
            bool levelUpPending = currentLevel < nextLevel;
            // Compares the levels of the animated and the real XP; 3 and 4 mean a level up not yet
            // shown. It redirects only when the menu's next page ID equals this fixed value, and
            // it stores the current multiplier so a later rise can be detected.
            if(levelUpPending && MenuSystem.Instance.NextPageID == 796970992)
            {
                m_levelUpScreenPending = true;
                m_previousLevelMultiplier = PlayerState.Instance.GlobalMultiplier;
                MenuSystem.Instance.MoveToPage(MenuPageIdentifier.progressLadder);
                LevelUpShownSinceLastRun = true;
            }
            
            // Closing the ladder page ends the pending screen only once the global multiplier
            // exceeds the stored one.
            if(currentPage.Identifier.Equals(MenuPageIdentifier.progressLadder.ToString())
               && m_levelUpScreenPending
               && m_previousLevelMultiplier < PlayerState.Instance.GlobalMultiplier)
            {
                m_levelUpScreenPending = false;
            }
        }

        private void Event_StartRunning()
        {
            LevelUpShownSinceLastRun = false;
        }
    }
}
