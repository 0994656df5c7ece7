/*
 * Character upgrades: each character's score bonus (one score criterion multiplied, more at each
 * upgrade level) and its upgrade level, kept in the player state. Upgrading is the Vendor product
 * "CharacterUpgrade", priced by the level reached. The data file is
 * Resources/CharacterAbilityLevels.json, one entry per character id.
 */
using System;
using Lorsalio.Localisation;
using SonicDash.Constants;
using SonicDash.Gameplay;
using UnityEngine;

namespace SonicDash.Inventory
{
    public class CharacterAbilityLevels : MonoSingleton<CharacterAbilityLevels>
    {
        [Serializable]
        public class CharacterAbilityLevelsAmounts
        {
            public Scoring.ScoreCriteria m_criteria;
            public LanguageStringIdentifier m_nameShort;
            public float[] m_scoreMultipliers = new float[0];

            public float GetScoreMultiplierAtLevel(int level)
            {
                return m_scoreMultipliers.Length > 0 ? m_scoreMultipliers[Mathf.Clamp(level, 0, m_scoreMultipliers.Length - 1)] : 1.0f;
            }
        }

        // Indexed by character id.
        public CharacterAbilityLevelsAmounts[] m_CharacterAbilityLevelsAmounts = new CharacterAbilityLevelsAmounts[0];
        // Levels reached only through the character's evolves (XP), not bought.
        public int firstAbilityLockedLevel = 5;
        public int secondAbilityLockedLevel = 10;

        protected override void Awake()
        {
            base.Awake();
            TextAsset levels = Resources.Load<TextAsset>("CharacterAbilityLevels");
            if (levels != null)
            {
                JsonUtility.FromJsonOverwrite(levels.text, this);
            }
        }

        public int GetUpgradableLevel(CharacterDefines.Type character)
        {
            return PlayerState.Instance.GetCharacterState(character).UpgradableLevel;
        }

        public int GetNumUpgradeLevels(CharacterDefines.Type character)
        {
            return Amounts(character).m_scoreMultipliers.Length;
        }

        public bool CanUpgrade(CharacterDefines.Type character)
        {
            return MonoSingleton<CharacterUnLocks>.Instance.GetIsUnlocked(character) && GetUpgradableLevel(character) < GetNumUpgradeLevels(character) - 1;
        }

        public int CalcNextAbilityLevelCost(CharacterDefines.Type character)
        {
            int cost;
            VendorProduct.ProductCost.Type costType;
            MonoSingleton<Vendor>.Instance.GetProduct("CharacterUpgrade").CalculateCost(GetUpgradableLevel(character), out cost, out costType);
            return cost;
        }

        // The score multiplier of the criterion for the character at its level; 1 for other criteria.
        public float GetUpgradableMultiplier(CharacterDefines.Type character, Scoring.ScoreCriteria criteria)
        {
            CharacterAbilityLevelsAmounts amounts = Amounts(character);
            return amounts.m_criteria == criteria ? amounts.GetScoreMultiplierAtLevel(GetUpgradableLevel(character)) : 1.0f;
        }

        public void GetUpgradableMultiplierValue(CharacterDefines.Type character, ref float value)
        {
            value = Amounts(character).GetScoreMultiplierAtLevel(GetUpgradableLevel(character));
        }

        public LanguageStringIdentifier GetUpgradableMultiplierNameShortStringId(CharacterDefines.Type character)
        {
            return Amounts(character).m_nameShort;
        }

        /// <summary>
        /// Buys the character's next level; on success the level goes up through the purchase's writer,
        /// with the XP the info panel shows for the level reached.
        /// </summary>
        public void Upgrade(CharacterDefines.Type character)
        {
            if (!CanUpgrade(character))
            {
                return;
            }
            MonoSingleton<Vendor>.Instance.AttemptPurchase("CharacterUpgrade", GetUpgradableLevel(character), true, (success, writer, context) =>
            {
                if (success)
                {
                    CharacterState state = PlayerState.Instance.GetCharacterState(character);
                    state.IncreaseUpgradeLevel();
                    writer.PlayerState.SetCharacterState(character, state);
                    writer.PlayerState.AddXP(int.Parse(MonoSingleton<UI.Content.CharacterSelectedInfo>.Instance.XPvalue(state.UpgradableLevel)));
                }
                return true;
            });
        }

        private CharacterAbilityLevelsAmounts Amounts(CharacterDefines.Type character)
        {
            int id = CharacterDefines.GetCharacterID(character);
            return id < m_CharacterAbilityLevelsAmounts.Length ? m_CharacterAbilityLevelsAmounts[id] : new CharacterAbilityLevelsAmounts();
        }
    }
}
