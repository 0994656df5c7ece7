/*
 * Drives an XP display every frame from XPProgressManager: a progress bar, a current-level label
 * and an "xp/target" text. The text is shown while the menu's current page has the same name as
 * the scene's ProgressLadder object. Entering or leaving that page fires m_onExpand or
 * m_onCollapse once per change, and m_isShowing records which one fired last.
 */
using UnityEngine;
using Lorsalio.Localisation;
using SonicDash.Constants;
using UnityEngine.UI;
using UnityEngine.Events;

using SonicDash.Core;
using SonicDash.UI;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Progress;
 
namespace SonicDash.UI.Content
{
    public class XPProgress : MonoBehaviour
    {
        [SerializeField]
        PropertyReference m_currentLevelText;
        [SerializeField]
        PropertyReference m_experienceProgressBar;
        
        [SerializeField]
        UnityEvent m_onExpand;
        [SerializeField]
        UnityEvent m_onCollapse;
        
        [SerializeField]
        Text XPProgressText;

        private bool m_isShowing;

        public bool ShowNormalLevelButton
        {
            get
            {
                return !XPProgressManager.Instance.LevelUpPending;
            }

            set
            {
            }
        }

        ProgressLadder progressLadderScreen;

        void Awake()
        {
            // Collapsing here matches m_isShowing starting false, so the first expand fires only
            // when the ladder page is current. The ProgressLadder is looked up once; if none
            // exists, the display stays collapsed.
            m_onCollapse.Invoke();
            progressLadderScreen = FindObjectOfType<ProgressLadder>();
        }
        
        void OnEnable()
        {
            UpdateDisplay();
        }
        
        void Update()
        {
            UpdateDisplay();
        }
        
        void UpdateDisplay()
        {
            if(progressLadderScreen != null && MenuSystem.Instance.CurrentPage && MenuSystem.Instance.CurrentPage.name == progressLadderScreen.name)
            {
                if(!m_isShowing)
                {    
                    m_onExpand.Invoke();
                    m_isShowing = true;
                }
                    
                if(XPProgressText != null)
                {
                    XPProgressText.gameObject.SetActive(true);
                    int maxXP =  ProgressLadderManager.Instance.GetMaxXP();
                    // The shown XP is the animated value capped at max XP, over the threshold for
                    // the player's saved level: 1500 animated XP with a 2000 threshold gives
                    // "1500/2000".
                    int xp = Mathf.Min((int)XPProgressManager.Instance.ProgressBarCurrentExperience(), maxXP);    
                    XPProgressText.text = xp.ToString() + "/" + ProgressLadderManager.Instance.GetXpForLevel(PlayerState.Instance.GetXPLevel).ToString() ;
                }
            }
            else if (m_isShowing)
            {
                m_onCollapse.Invoke();
                m_isShowing = false;
            }

            if (m_experienceProgressBar != null && m_experienceProgressBar.isValid)
            {
                float val = XPProgressManager.Instance.ProgressBarValue();
                m_experienceProgressBar.Set(val);
            }

            if (m_currentLevelText != null && m_currentLevelText.isValid)
            {
                int maxXPLevel = ProgressLadderManager.Instance.GetMaxXpLevel();
                // Adds one to the level that the animated XP falls in, capped at the max level: a
                // level of 4 shows 5.
                int val = Mathf.Min((ProgressLadderManager.Instance.GetLevelForXp((int)XPProgressManager.Instance.ProgressBarCurrentExperience()) + 1), maxXPLevel);
                m_currentLevelText.Set(val);
            }
        }
    }
}
