/*
 * Counts down the points the player still needs to pass the next leaderboard score above theirs,
 * with that entry's picture and name. Update reads the live total each frame. With no entry
 * chosen, it starts ChangeToNextScore. Once the total passes the entry, it sets m_changingScore
 * and fires close; FinishedClosing then restarts ChangeToNextScore, which picks the next entry,
 * fires open and clears the flag. While counting down, a boundary trigger fires each time the gap
 * drops below the next threshold in m_aproachingScores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    public class NextScoreHud : MonoBehaviour
    {
        public bool m_showFriendName = false;

        [SerializeField]
        Animator m_hudAnimator;

        [SerializeField]
        Image m_friendImage;

        [SerializeField]
        Text m_friendScore;

        [SerializeField]
        Text m_friendScoreBoundary;

        [SerializeField]
        Text m_friendName;

        [SerializeField]
        int m_friendNameMaxLength = 10;

        [SerializeField]
        float m_waitingTimeBetweenScores = 0.5f;

        /// <summary>
        /// Gap thresholds stepped through in list order, which counts down properly when they are
        /// listed from largest to smallest.
        /// </summary>
        [SerializeField]
        List<long> m_aproachingScores = new List<long>();

        /// <summary>
        /// A value of -1 means no entry is chosen, which Update treats as a request to pick one.
        /// </summary>
        int m_aproachingScoreIndex = -1;
        int m_currentShownScoreIndex = -1;

        bool m_noNextScore = false;
        bool m_changingScore = false;


        // Delegates
        public void FinishedClosing()
        {
            if (m_changingScore)
            {
                StartCoroutine(ChangeToNextScore());
            }
        }       

        // Monobehaviour
        private void OnEnable()
        {
            // Resetting on enable makes the first Update pick a fresh entry rather than one left
            // from an earlier run.
            m_aproachingScoreIndex = -1;
            m_currentShownScoreIndex = -1;
            m_noNextScore = false;
            m_changingScore = false;
        }

        private void Update()
        {
            long yourScore = MonoSingleton<Gameplay.Scoring>.Instance.GetTotalScore();
            long nextScore = 0;

            if (m_currentShownScoreIndex >= 0)
            {
                nextScore = MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetUserScore(m_currentShownScoreIndex);
            }
            else
            {
                // ChangeToNextScore sets m_currentShownScoreIndex before its first yield, so later
                // frames skip this branch once an entry is found; if none is above the total, the
                // search repeats each frame.
                StartCoroutine(ChangeToNextScore());
                return;
            }

            long difference = nextScore - yourScore;

            // Passing the entry shows 0 and starts closing; m_changingScore blocks repeats until
            // ChangeToNextScore finishes.
            if (!m_noNextScore && yourScore > nextScore && !m_changingScore)
            {
                m_changingScore = true;
                m_friendScore.text = "0";
                m_hudAnimator.SetTrigger("close");          
            }
            else if(!m_noNextScore && !m_changingScore)
            {
                m_friendScore.text = difference.ToString();

                // With thresholds 1000, 500, 100 and index 1, a gap falling to 450 shows "500",
                // fires boundary and moves the index to 2.
                if (m_aproachingScoreIndex >= 0 && m_aproachingScoreIndex < m_aproachingScores.Count &&
                    difference < m_aproachingScores[m_aproachingScoreIndex])
                {
                    m_friendScoreBoundary.text = m_aproachingScores[m_aproachingScoreIndex].ToString();
                    m_hudAnimator.SetTrigger("boundary");
                    m_aproachingScoreIndex++;
                }
            }
        }
        
        private int GetNextScoreToBeatIndex(out bool noAvailable)
        {
            long yourScore = MonoSingleton<Gameplay.Scoring>.Instance.GetTotalScore();
            int scoreIndexAboveYourScore = MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetNextLeaderboardScoreAboveScoreIndex(yourScore);

            if (scoreIndexAboveYourScore < 0)
            {
                noAvailable = true;
            }
            else
            {
                noAvailable = false;
            }

            return scoreIndexAboveYourScore;
        }

        IEnumerator ChangeToNextScore()
        {         
            long nextScore = 0;
            m_currentShownScoreIndex = GetNextScoreToBeatIndex(out m_noNextScore);

            if (!m_noNextScore)
            {
                nextScore = MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetUserScore(m_currentShownScoreIndex);

                //  Set player image
                Texture2D profilePic = MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetUserImage(m_currentShownScoreIndex);
                if (profilePic != null)
                {
                    RectTransform profilePicRect = (RectTransform)m_friendImage.transform;
                    Rect picRect = new Rect(0.0f, 0.0f, profilePic.width, profilePic.height);
                    Sprite replacePic = Sprite.Create(profilePic, picRect, profilePicRect.anchoredPosition);
                    m_friendImage.sprite = replacePic;
                    m_friendImage.enabled = true;
                }
                else
                {
                    m_friendImage.sprite = null;
                    m_friendImage.enabled = false;
                }

                yield return new WaitForSeconds(m_waitingTimeBetweenScores);

                if (m_friendName != null)
                {
                    m_showFriendName = (MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetEntryType(m_currentShownScoreIndex) != Events.EventLeaderboardScore.LeaderboardEntryType.FakeFriend);
                    if (m_showFriendName)
                    {
                        m_friendName.text = MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetUserName(m_currentShownScoreIndex);
                        if (m_friendName.text.Length > m_friendNameMaxLength)
                        {
                            // With the default limit of 10, a 14-character name keeps its first 10
                            // characters followed by "…".
                            m_friendName.text = string.Format("{0}…", m_friendName.text.Substring(0, m_friendNameMaxLength));
                        }
                    }
                }

                // Recomputed from the current total, since scoring goes on during the wait.
                long difference = nextScore - MonoSingleton<Gameplay.Scoring>.Instance.GetTotalScore();
                m_friendScore.text = difference.ToString();

                m_aproachingScoreIndex = GetStartingIndexForNextScore(difference);
                m_hudAnimator.SetTrigger("open");
            }

            m_changingScore = false;
        }

        /// <summary>
        /// Returns one past the last threshold above the gap: with 1000, 500, 100, a gap of 2000
        /// gives 0, 700 gives 1, and 50 gives 3, past the end, so no boundary fires.
        /// </summary>
        private int GetStartingIndexForNextScore(long scoreDifference)
        {
            int startingIndex = -1;
            for (int i = 0; i < m_aproachingScores.Count; ++i)
            {
                if (scoreDifference < m_aproachingScores[i])
                {
                    startingIndex = i;
                }
            }

            return ++startingIndex;
        }

    }
}
