/*
 * Stores event score segments as parallel arrays of minimum scores and percentages, filled from
 * server data or restored from an HLPropertyList. CalcSegment maps a score to the first segment
 * whose minimum it reaches. The static save and load use event-name-prefixed, index-suffixed keys,
 * like the leaderboard.
 */
using UnityEngine;

namespace SonicDash.Events
{
    class EventSegments
    {
        /// <summary>
        /// Index i of both arrays describes one segment; both are null until filled.
        /// </summary>
        private float[] m_percentages;
        private long[] m_minScores;

        /// <summary>
        /// Save key fragments, prefixed with the event name; the per-segment ones also get the
        /// index appended.
        /// </summary>
        private static string SaveProperty_EventSegmentsSize = "Event_SegmentsSize";
        private static string SaveProperty_EventSegmentsMinScore = "Event_SegmentMinScore";
        private static string SaveProperty_EventSegmentsPercentage = "Event_SegmentPercentage";

        public void CreateFromServerData(CTNetTypes.EventSegmentEntry[] segments)
        {
            m_percentages = new float[segments.Length];
            m_minScores = new long[segments.Length];

            for (int iIndex = 0; iIndex < segments.Length; iIndex++)
            {
                m_percentages[iIndex] = segments[iIndex].Percent;
                m_minScores[iIndex] = segments[iIndex].Score;
            }
        }

        /// <summary>
        /// Requires data to be set. The count comes from the percentage array, which always has the
        /// same length as the minimum scores.
        /// </summary>
        public int GetNumEntries()
        {
            return m_percentages.Length;
        }

        public long GetMinScore(int index)
        {
            if (index >= 0 && index < m_minScores.Length)
            {
                return m_minScores[index];
            }

            // Out-of-range indices give a minimum score of 0.
            return 0;
        }

        public float GetPercentage(int index)
        {
            if (index >= 0 && index < m_percentages.Length)
            {
                return m_percentages[index];
            }

            // Out-of-range indices give 100.
            return 100.0f;
        }

        /// <summary>
        /// Scans in stored order and returns the first index whose minimum the score reaches. With
        /// minimums 1000, 500, 0 and a score of 700, the result is 1. If no minimum is reached, it
        /// returns the array length, one past the last segment.
        /// </summary>
        public int CalcSegment(long score)
        {
            int segment = 0;
            for (;segment < m_minScores.Length; segment++)
            {
                if (score >= m_minScores[segment])
                {
                    return segment;
                }
            }

            return segment;
        }

        /// <summary>
        /// A null instance or unset data writes only a count of 0, which the loader turns into
        /// null.
        /// </summary>
        public static void OnPropertyStoreSave(EventSegments newSegments, HLPropertyList propertyList, string eventName)
        {
            if (newSegments != null && newSegments.m_minScores != null)
            {
                propertyList.AddProperty<int>(eventName + SaveProperty_EventSegmentsSize, newSegments.m_minScores.Length);
                for (int i = 0; i < newSegments.m_minScores.Length; i++)
                {
                    propertyList.AddProperty<long>(eventName + SaveProperty_EventSegmentsMinScore + i.ToString(), newSegments.m_minScores[i]);
                    propertyList.AddProperty<float>(eventName + SaveProperty_EventSegmentsPercentage + i.ToString(), newSegments.m_percentages[i]);
                }
            }
            else
            {
                propertyList.AddProperty<int>(eventName + SaveProperty_EventSegmentsSize, 0);
            }
        }

        /// <summary>
        /// Returns null when the count key is missing or not positive. Missing per-segment keys
        /// leave 0 in both arrays.
        /// </summary>
        public static EventSegments OnPropertyStoreLoad(HLPropertyList propertyList, string eventName)
        {
            EventSegments newSegments = null;
            if (propertyList.PropertyValid(eventName + SaveProperty_EventSegmentsSize))
            {
                int size = propertyList.AsInt(eventName + SaveProperty_EventSegmentsSize);
                if (size > 0)
                {
                    newSegments = new EventSegments();
                    newSegments.m_minScores = new long[size];
                    newSegments.m_percentages = new float[size];
                    for (int i = 0; i < size; i++)
                    {
                        if (propertyList.PropertyValid(eventName + SaveProperty_EventSegmentsMinScore + i.ToString()))
                        {
                            newSegments.m_minScores[i] = propertyList.AsLong(eventName + SaveProperty_EventSegmentsMinScore + i.ToString());
                        }

                        if (propertyList.PropertyValid(eventName + SaveProperty_EventSegmentsPercentage + i.ToString()))
                        {
                            newSegments.m_percentages[i] = propertyList.AsFloat(eventName + SaveProperty_EventSegmentsPercentage + i.ToString());
                        }
                    }
                }
            }

            return newSegments;
        }
    }
}
