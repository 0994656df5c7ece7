/*
 * Converts run progress into a speed using a list of levels laid end to end. Each level covers
 * m_Duration units of progress and maps its local progress through an AnimationCurve into the
 * range from m_minSpeed to m_MaxSpeed. Progress only grows through IncreaseProgress or is set by
 * ResetProgress and SetProgressToLevel; all lookups walk the level list from the start.
 */
using UnityEngine;

namespace SonicDash.Utils
{
    public class SpeedDescriptor : MonoBehaviour
    {

		[System.Serializable]
		public class SpeedHolder
		{
			public AnimationCurve m_ProgressCurve;
			public float m_minSpeed;
			public float m_MaxSpeed;
			public float m_Duration;
		}
		[SerializeField]
        SpeedHolder[] m_speeds;
        float m_progress = 0;
		public int m_overrideLevel = -1;

        public void IncreaseProgress( float amount )
        {
            m_progress += amount;
        }
		
        public void ResetProgress()
        {
            m_progress = 0;
        }
		
		/// <summary>
		/// With fromStart true, progress jumps to the start of level. Otherwise the distance past
		/// that start is kept, wrapped by the level's duration. With durations 10,20,30, progress
		/// 75 and level 1, the start is 10, 65 % 20 = 5, and progress becomes 15. A duration of 0
		/// makes the float modulo NaN.
		/// </summary>
		public void SetProgressToLevel( int level, bool fromStart )
		{
			float minProgress = GetNeededProgressForLevel(level);
			if(!fromStart)
			{
				float progressToAchieveForlevel = m_progress - minProgress;
				// When progress is below the level's start, the gap is clamped to 0, so moving up
				// always lands exactly on the new level's start.
				float towardsNewLevel = (progressToAchieveForlevel < 0 ? 0 : progressToAchieveForlevel) % m_speeds[level].m_Duration;
				m_progress = minProgress + towardsNewLevel;
			}
			else
			{
				m_progress = minProgress;
			}
		}

		public float GetSpeed()
		{
			float localProgress;
			SpeedHolder hold = m_speeds[GetProgressLevel(out localProgress)];
			float localSpeedRange = hold.m_MaxSpeed - hold.m_minSpeed;
			// With curve value 0.5, min 10 and max 20, the speed is 0.5 * 10 + 10 = 15. The last
			// level can pass a curve input above 1 once progress runs past its duration.
			return hold.m_ProgressCurve.Evaluate(localProgress / hold.m_Duration) * localSpeedRange + hold.m_minSpeed;
		}
		public float GetProgress()
		{
			return m_progress;
		}

		public int GetProgressLevel(out float localProgress)
		{
			return GetProgressLevelWithExtraProgress(0, out localProgress);
		}
		/// <summary>
		/// The loop skips the last level, so any progress beyond the earlier levels falls into it
		/// with unbounded local progress. With durations 10,20,30: progress 25 gives level 1 and
		/// local 15; progress 70 gives level 2 and local 40.
		/// </summary>
		public int GetProgressLevelWithExtraProgress(float extraProgress, out float localProgress)
		{
			float minProgress = 0f;
			localProgress = 0f;
			for(int i = 0; i < m_speeds.Length-1; i++)
			{
				SpeedHolder hold = m_speeds[i];
				if(m_progress + extraProgress < minProgress + hold.m_Duration)
				{
					localProgress = m_progress + extraProgress - minProgress;
					return i;
				}
				minProgress += hold.m_Duration;
			}
			localProgress = m_progress + extraProgress - minProgress;
			return m_speeds.Length - 1;
		}

		/// <summary>
		/// Temporarily swaps m_progress so GetSpeed can be reused, then restores it, leaving the
		/// stored progress unchanged.
		/// </summary>
		public float GetSpeedAtProgress(float progress)
		{
			float pr = m_progress;
			m_progress = progress;
			float speed =  GetSpeed();
			m_progress = pr;
			return speed;
		}

		/// <summary>
		/// Sums the durations of all levels before level. Level 0 needs 0, and with durations
		/// 10,20,30 level 2 needs 30.
		/// </summary>
		public float GetNeededProgressForLevel(int level)
		{
			float progressForLevel = 0;
			for(int i =0; i < level; i++)
			{
				SpeedHolder hold = m_speeds[i];
				progressForLevel += hold.m_Duration;
			}
			return progressForLevel;
		}

		/// <summary>
		/// Passing the array length sums every duration, 60 in the example above.
		/// </summary>
		public float GetMaxProgress()
		{
			return GetNeededProgressForLevel(m_speeds.Length);
		}
	}
}
