/*
 * Animates a character's lifetime-distance bar after a run, counting from the distance before the
 * run up to the new total and paying out distance prizes as each threshold is passed. OnEnable
 * reads the slot's character and stats and sets the first bar segment, but nothing moves until
 * StartCounter is called. Each frame, Update advances the distance, grants an inbox prize on
 * crossing a threshold and recalculates the segment. It then writes the value label, the target
 * label and the bar fill. m_onFinished fires when the count reaches its target or no threshold
 * remains.
 */
using UnityEngine;
using UnityEngine.Events;
using Lorsalio.Localisation;

using System.Text;

using Constants = SonicDash.Constants;
using Player = SonicDash.Player;
using Inventory = SonicDash.Inventory;

namespace SonicDash.UI.Content
{
    public class DistanceBarHandler : MonoBehaviour
    {
        #region Constants.
        /// <summary>
        /// Metres per kilometre: stats are in metres and prize levels are in whole kilometres.
        /// </summary>
        private const int               m_kToKiometers = 1000;
        #endregion
        
        #region Unity editor variables.
        [SerializeField]
        private int                     m_slot;

        [SerializeField]
        private float                   m_counterDuration = 1.0f;

        [SerializeField]
        private PropertyReference       m_progressBar;
        
        [SerializeField]
        private PropertyReference       m_progressTarget;

        [SerializeField]
        private PropertyReference       m_progressValue;

        [SerializeField]
        private UnityEvent              m_onFinished = new UnityEvent();
        #endregion
        

        #region Member variables.

        /// <summary>
        /// Metres added per second, chosen so that one bar segment fills in m_counterDuration
        /// seconds.
        /// </summary>
        private float                                   m_progressIncrement;
        private float                               	m_currentDistance;
		private int										m_targetDistance;
		
        /// <summary>
        /// Segment bounds in metres; a next threshold of 0 means there is no further prize level.
        /// </summary>
        private int                                 	m_barStartFrom; 
        private int                                 	m_nextDistanceThreshold;
        private bool                                	m_isCounting; 
        private Constants.CharacterDefines.Type     	m_character;
        #endregion
        
        #region Public interface.

        public bool IsCounting
        {
            get
            {
                return( m_isCounting );
            }
        }
        
        public bool PastLastThresold
		{
			get
			{
				return( m_nextDistanceThreshold == 0 );
			}
		}

        public void StartCounter()
        {
            m_isCounting = true;
        }
        #endregion
        
        #region Implementation.
      
        protected void OnEnable()
        {
            InitBar();

        }

        private void InitBar()
        {
            m_character = PlayerState.Instance.GetCharacterSlot( m_slot );

            if( m_character != Constants.CharacterDefines.Type.INVALID_CHARACTER &&
                m_progressBar != null && m_progressBar.isValid )
            {
                int distanceAtStartOfRun = (int)MonoSingleton< PlayerStats >.Instance.GetStatForCharacter( PlayerStats.Stat.DistanceRun_Run, m_character );
                int distanceTotalAtStartOfRun = (int)MonoSingleton< PlayerStats >.Instance.GetStatForCharacter( PlayerStats.Stat.DistanceRun_TotalProfile, m_character );

                // Distance before this run, computed as total minus this run's distance; for
                // example, 7300 - 800 = 6500 m.
                m_currentDistance = distanceTotalAtStartOfRun - distanceAtStartOfRun;

				// Characters in the three team positions count up to the new total. Any other
				// character's target equals its start, so its bar does not move.
				if( (  m_character == MonoSingleton< Player.Team >.Instance.GetCharacterType( 0 ) ||
					   m_character == MonoSingleton< Player.Team >.Instance.GetCharacterType( 1 ) ||
					   m_character == MonoSingleton< Player.Team >.Instance.GetCharacterType( 2 ) ) )
				{
					m_targetDistance = distanceTotalAtStartOfRun;
				}
				else
				{
					m_targetDistance = (int)m_currentDistance;
				}
                CalcBarTarget();
               
            }
        }

        private void CalcBarTarget()
        {
            // Metres are floored to whole kilometres for the prize lookup, so 6500 m becomes 6 km.
            // If the manager returns 5 and 10, the segment is 5000–10000 m, and with a 1 s
            // duration the increment is 5000 m/s.
            m_barStartFrom = ( MonoSingleton< Inventory.DistancePrizeManager >.Instance.CalcNextDistancePrizeLevelStart( (int) ( m_currentDistance / m_kToKiometers )  ) * m_kToKiometers );
            m_nextDistanceThreshold = ( MonoSingleton< Inventory.DistancePrizeManager >.Instance.CalcNextDistancePrizeLevel( (int) ( m_currentDistance / m_kToKiometers ) ) * m_kToKiometers );
            m_progressIncrement = (m_nextDistanceThreshold - m_barStartFrom) / m_counterDuration;
        }

        private void UpdateProgressBar()
        {
            if( m_progressBar != null && m_progressBar.isValid )
            {
                // Fraction of the current segment; for example, (6500 - 5000) / (10000 - 5000) =
                // 0.3.
                float percentage = ( m_currentDistance - m_barStartFrom ) / ( m_nextDistanceThreshold - m_barStartFrom );
                m_progressBar.Set( percentage );
            }
        }

        private void Update()
        {
            if( m_progressBar != null && m_progressBar.isValid )
            {
                if( m_isCounting )
                {
                    m_currentDistance += m_progressIncrement * Time.deltaTime;

                    // Clamps to the target and stops counting. The threshold check below still
                    // runs in the same frame, so a target landing exactly on a threshold is still
                    // paid.
                    if( m_currentDistance >= m_targetDistance || PastLastThresold )
                    {
                        m_currentDistance = m_targetDistance;
                        m_isCounting = false;
												
						m_onFinished.Invoke();
                    }

                    // Crossing the threshold pays that kilometre level's prize, if there is one,
                    // and then moves to the next segment so the same prize is not granted again.
                    if( m_currentDistance >= m_nextDistanceThreshold )
                    {						
                        Inventory.Reward distancePrize = MonoSingleton< Inventory.DistancePrizeManager >.Instance.GetDistancePrizeForTarget( m_nextDistanceThreshold / m_kToKiometers );

                        if( distancePrize != null )
                        {
                            MonoSingleton< Inventory.InboxManager >.Instance.AddItem( LanguageStringIdentifier.INBOX_DEFAULT_TITLE, LanguageStringIdentifier.INBOX_DISTANCE_PRIZE, distancePrize.ProductID, distancePrize.RewardInteger );
                        } 

                        CalcBarTarget();
                    }
                }

                if( m_progressValue != null && m_progressValue.isValid )
                {
                    if( PastLastThresold )
                    {
                        m_progressValue.Set( string.Empty );
                    }
                    else
                    {
                        // Shown in kilometres with one decimal, so 6500 m displays as "6.5".
                        float showDistance = m_currentDistance / m_kToKiometers; 
                        m_progressValue.Set( showDistance.ToString( "F1" ) );
                    }
                }

                if( m_progressTarget != null && m_progressTarget.isValid )
                {
					if( PastLastThresold )
					{
						m_progressTarget.Set( string.Empty );
					}
					else
					{
                        int nextThreshold = m_nextDistanceThreshold / m_kToKiometers;
                        // Localised label that takes the next threshold in kilometres as its
                        // format argument.
                        string distanceTarget = string.Format( HLLanguage.Strings.GetString( LanguageStringIdentifier.LABEL_DISTANCE_TARGET ), nextThreshold );

                        m_progressTarget.Set( distanceTarget );
					}
                }

                UpdateProgressBar();
            }
        }
        #endregion
    }
}
