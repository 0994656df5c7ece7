/*
 * Looks up prizes in two parallel arrays, where prize i belongs to distance threshold i. The loops
 * run over the prize array's length and index the thresholds with the same i, so there must be at
 * least as many thresholds as prizes. Only GetDistancePrize checks for a null array.
 */
using UnityEngine;

namespace SonicDash.Inventory
{	
	public class DistancePrizeManager : MonoSingleton<DistancePrizeManager> 
	{

		[SerializeField] private Reward[] m_distancePrizes;
		[SerializeField] private int[] m_distanceThresholds;

		public Reward GetDistancePrize(int index)
		{
			if (null == m_distancePrizes)
			{
				return null;
			}
			else
			{
				if (index < m_distancePrizes.Length)
				{
					return m_distancePrizes[index];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Returns the threshold just before the first one above the distance. With thresholds 500,
		/// 1000 and 2000, a distance of 1200 gives 1000, 300 gives 0, and 2500 gives 0 because no
		/// threshold lies above it.
		/// </summary>
		public int CalcNextDistancePrizeLevelStart(int currentDistance)
		{
			int lastLevel = 0;

			for (int i=0; i<m_distancePrizes.Length; i++)
			{
				if (m_distanceThresholds[i] > currentDistance)
				{
					return lastLevel;
				}

				//store the last distance
				lastLevel = m_distanceThresholds[i];
			}

			return 0;
		}

		/// <summary>
		/// With the same thresholds, 1200 gives 2000 and 2500 gives 0.
		/// </summary>
		public int CalcNextDistancePrizeLevel(int currentDistance)
		{
			for (int i=0; i<m_distancePrizes.Length; i++)
			{
				if (m_distanceThresholds[i] > currentDistance)
				{
					return m_distanceThresholds[i];
				}
			}

			return 0;
		}

		public Reward GetDistancePrizeForTarget(int target)
		{

			for (int i=0; i<m_distancePrizes.Length; i++)
			{
				if (m_distanceThresholds[i] == target)
				{
					return m_distancePrizes[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Both bounds are inclusive and matches keep array order; the first pass only sizes the
		/// result, so 400 to 1000 returns the prizes for 500 and 1000.
		/// </summary>
		public Reward[] GetPrizesForTotalDistance(int from, int to)
		{
			//count how many cross the boundry
			int count = 0;
			for (int i=0 ; i<m_distancePrizes.Length; i++)
			{

 				//if within rage
				if (m_distanceThresholds[i] >= from && m_distanceThresholds[i] <= to)
				{
					count++;
				}
			}

			Reward[] output = new Reward[count];

			count = 0;
			for (int i=0 ; i<m_distancePrizes.Length; i++)
			{
				//if within rage
				if (m_distanceThresholds[i] >= from && m_distanceThresholds[i] <= to)
				{
					output[count++] = m_distancePrizes[i];
				}
			}

			return output;
		}
	}
}
