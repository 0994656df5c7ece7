using UnityEngine;
using System;

using UnityEngine.UI;

using Lorsalio.Localisation;
using SonicDash.Events;
using SonicDash.Inventory;
using SonicDash.UI.Managed;

namespace SonicDash.UI.Content
{
    using Event = SonicDash.Events.Event;

    /// <summary>
    /// prizes to earn when climbing the ranks in an event
    /// </summary>
    public class EventPrizebox : MonoBehaviour
    {
        #region SERIALIZED_ATTRIBUTES

        /// <summary>
        /// The idx of the reward based on the reward array
        /// </summary>
        [SerializeField]
        int m_prizeIdx = 0;

        /// <summary>
        /// the locked graphic
        /// </summary>
        [SerializeField]
        GameObject m_locked;

        /// <summary>
        /// the unlocked graphic
        /// </summary>
        [SerializeField]
        GameObject m_unlocked;

        /// <summary>
        /// the image correspodning to the prize
        /// </summary>
        [SerializeField]
        PropertyReference m_prizeImage;

        /// <summary>
        /// the text correspodning to the prize
        /// </summary>
        [SerializeField]
        PropertyReference m_prizeText;

        [SerializeField]
        GameObject m_boxTag;

        /// <summary>
        /// the string that corresponds to percentage, expects 1 parameter - the percentage
        /// </summary>
        [SerializeField]
        HLLocalisedString m_percentage;

        /// <summary>
        /// the string that corresponds to a number, expects 2 parameters - the progress and the threshold
        /// </summary>
        [SerializeField]
        HLLocalisedString m_progress;

        [SerializeField]
        private Text m_inProgressNumber;

        [SerializeField]
        private Text m_completedNumber;

        [SerializeField]
        private Text m_rewardNumber;

        #endregion

        /// <summary>
        /// Gets the index of the reward
        /// </summary>
        /// <value>The prize.</value>
        public int Prize
        {
            get { return m_prizeIdx; }
            private set { m_prizeIdx = value; }
        }

        #region PRIVATE_MEMBERS

        /// <summary>
        /// Sometimes things change in the background without reason and we cant figure out why.
        /// So this is to settle the UI Element to final setup.
        /// </summary>
        private bool m_refreshed = false;

        #endregion

        void Start()
        {
            Setup();
        }

        void OnEnable()
        {
            Setup();
            m_refreshed = false;
        }

        /// <summary>
        /// Update this instance, forces Setup to check again if needed.
        /// </summary>
        void Update()
        {
            if(m_refreshed == false)
            {
                Setup();
                m_refreshed = true;
            }
        }

        public void SetPrize(int prizeidx)
        {
            m_prizeIdx = prizeidx;
            Setup();
        }

        void Setup()
        {
            Event theEvent = null;
            if (EventInfo.Instance != null)
            {
                theEvent = EventInfo.Event; //note the singleton.
            }
            if (theEvent == null)
            {
                theEvent = MonoSingleton<EventsController>.Instance.GetLastEventRun();
                if (theEvent == null)
                {
                    theEvent = MonoSingleton<EventsController>.Instance.LastActiveEvent;
                }
            }
            if (theEvent != null)
            {
                int prizeIdx = m_prizeIdx;
                if (prizeIdx < 0)
                {
                    prizeIdx = theEvent.GetNumProgressRewards() - 1;
                }
                EventReward prize = theEvent.GetProgressReward(prizeIdx);
                if (prize != null)
                {
                    bool locked = theEvent.IsProgressRewardAwarded(prizeIdx);

                    string primeProductName = "GoldRing";
                    int multiplier = 0;
                    prize.GetTopPrize(out primeProductName, out multiplier);

                    if (m_locked != null)
                    {
                        m_locked.SetActive(!locked);
                    }
                    if (m_unlocked != null)
                    {
                        m_unlocked.gameObject.SetActive(locked);
                    }
                    if (m_percentage != null)
                    {
                      EventReward lastProg = theEvent.GetProgressReward(theEvent.GetNumProgressRewards() - 1);
                      int percentage = (prize.Threshold *100) / lastProg.Threshold;
                        m_percentage.FormatString(new object[] { percentage });
                    }
                    if (m_progress != null)
                    {
                        m_progress.FormatString(new object[] { theEvent.Progress, prize.Threshold });
                    }
                    if (m_prizeImage != null)
                    {
                        m_prizeImage.Set(MonoSingleton<PrizeManager>.Instance.ProductIdToPrizeImage(primeProductName));
                    }
                    if (m_prizeText != null)
                    {
                        m_prizeText.Set(MonoSingleton<PrizeManager>.Instance.ProductIdToPrizeText(primeProductName));
                    }
                    if (m_boxTag != null)
                    {
                        m_boxTag.SetActive(multiplier > 1);
                        Text multiplierText = m_boxTag.GetComponentInChildren<Text>();
                        if (multiplierText != null)
                        {
                            multiplierText.text = string.Format(HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_PRIZE_MULTIPLIER), multiplier);
                        }
                    }
                    gameObject.SetActive(true);

                    var idx = prizeIdx + 1;
                    if (m_inProgressNumber != null)
                    {
                        m_inProgressNumber.text = idx.ToString();
                    }
                    if (m_completedNumber != null)
                    {
                        m_completedNumber.text = idx.ToString();
                    }
                    if (m_rewardNumber != null)
                    {
                        m_rewardNumber.text = idx.ToString();
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }

            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
