/*
 * Holds inspector-set scoring tweaks: a float multiplier for each score criteria, indexed by the
 * enum's integer value, plus two combo deltas and a combo timeout multiplier, all read-only to
 * callers.
 */
using System;
using SonicDash.Utils;
using static SonicDash.Gameplay.Scoring;
using UnityEngine;

public class ScoreModifier : MonoBehaviour
{
	[SerializeField]
	private int m_baseComboDelta;

	[SerializeField]
	private int m_additionalComboDelta;

	[SerializeField]
	private float[] m_multipliers = new float[EnumUtilities.GetCount<ScoreCriteria>()];

	[SerializeField]
	[Range(0f, 10f)]
	private float m_comboTimeoutMultiplier = 1f;

	public ScoreModifier()
	{
		for (int i = 0; i < this.m_multipliers.Length; i++)
		{
			this.m_multipliers[i] = 1f;
		}
	}

	public float GetMultiplier(ScoreCriteria criteria)
	{
		int index = (int)criteria;
		// A criteria whose index is past the array's end gets a neutral 1 instead of an
		// out-of-range exception.
		return (index >= this.m_multipliers.Length) ? 1f : this.m_multipliers[index];
	}

	public int BaseComboDelta
	{
		get
		{
			return this.m_baseComboDelta;
		}
	}

	public int AdditionalComboDelta
	{
		get
		{
			return this.m_additionalComboDelta;
		}
	}

	public float ComboTimeoutMultiplier
	{
		get
		{
			return this.m_comboTimeoutMultiplier;
		}
	}
}
