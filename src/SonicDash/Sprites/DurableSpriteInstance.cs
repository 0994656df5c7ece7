/*
 * Tracks the level of one durable sprite and derives its phase, price, images and upgrade flow
 * from it. The level is the only saved state: PackData writes it as an int,
 * DurableSpriteData.UnpackData reads it back, and the constructor starts from that value. Upgrades
 * go through the Vendor as a SpriteUpgrade purchase keyed by the current level. CompleteUpgrade,
 * the default callback, raises the level, notifies the change handler, awards XP and records
 * evolve stats. The phase checks compare the level with the boundaries DurableSprite defines.
 */
namespace SonicDash.Sprites
{
    using Lorsalio.Utils;
    using SonicDash.Constants;
    using SonicDash.Billing;
    using SonicDash.Extensions;
    using SonicDash.SpriteBehaviour;
    using SonicDash.Ui;
    using SonicDash.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public struct DurableSpriteData
    {
        public DurableSprite.Level m_level;
        /// <summary>
        /// Inverse of DurableSpriteInstance.PackData: the packed int is the level's enum value, so
        /// 3 unpacks to Level4.
        /// </summary>
        public void UnpackData(int packedState)
        {
            m_level = (DurableSprite.Level) packedState;
        }
    }

    public class DurableSpriteInstance : SpriteInstance
    {
        /// <summary>
        /// The constructor overwrites this default with the unpacked level.
        /// </summary>
        private DurableSprite.Level m_level = DurableSprite.Level.Level1;
        private DurableSprite m_parent = null;

        public DurableSpriteInstance(DurableSprite parent, SpriteBehaviour parentBehaviour,
            DurableSpriteData initData)
            : base(parent, parentBehaviour)
        {
            m_parent = parent;
            m_level = initData.m_level;
        }

        public DurableSprite Parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Returns to Level1, then calls the change handler with the writer if one is set, so
        /// whatever is registered sees the reset.
        /// </summary>
        public override void Reset(PlayerStateWriter writer)
        {
            m_level = DurableSprite.Level.Level1;
            if(OnChangedFunc != null)
            {
                OnChangedFunc(writer);
            }
        }

        public override int PackData()
        {
            int outState = (int) m_level;
            return outState;
        }

        public override int GetAbstractLevel()
        {
            return (int) GetLevel();
        }

        public DurableSprite.Level GetLevel()
        {
            return m_level;
        }

        public DurableSprite.Level GetNextLevel()
        {
            // Caps at Level15 and never returns LevelMax, so a Level15 instance (or a higher one)
            // gets Level15 back.
            if (m_level < DurableSprite.Level.Level15)
            {
                return m_level + 1;
            }
            else
            {
                return DurableSprite.Level.Level15;
            }
        }

        /// <summary>
        /// Phase length from the boundaries: child gives 5 (levels 0–4), teen gives 10 − 5 = 5, and
        /// adult gives 15 − 10 = 5, covering Level11 to Level15.
        /// </summary>
        public int NumLevelsThisPhase()
        {
            if (IsAdult(false))
            {
                return (int) DurableSprite.Level.LevelMax - (int)Parent.AdultLevelStart;
            }
            else if (IsTeen(false))
            {
                return (int)Parent.AdultLevelStart - (int)Parent.TeenLevelStart;
            }
            else
            {
                return (int)Parent.TeenLevelStart;
            }
        }

        /// <summary>
        /// Zero-based offset inside the current phase, used alongside NumLevelsThisPhase. Example:
        /// Level8 (value 7) is teen, so the result is 7 − 5 = 2.
        /// </summary>
        public int PositionInPhase()
        {
            if (IsAdult(false))
            {
                return (int)GetLevel() - (int)Parent.AdultLevelStart;
            }
            else if (IsTeen(false))
            {
                return (int)GetLevel() - (int)Parent.TeenLevelStart;
            }
            else
            {
                return (int)GetLevel();
            }
        }

        /// <summary>
        /// Only Level15 counts as the maximum, matching the cap in GetNextLevel.
        /// </summary>
        public bool IsAtMaxLevel()
        {
            if (m_level == DurableSprite.Level.Level15)
                return true;
            return false;
        }

        /// <summary>
        /// True at the last child or last teen level, where the next upgrade evolves the sprite;
        /// EvolvePayInRings proceeds only here.
        /// </summary>
        public bool IsInEvolveLevel()
        {
            if(m_level == m_parent.EvolveToTeenLevel || m_level == m_parent.EvolveToAdultLevel)
                return true;
            return false;
        }

        /// <summary>
        /// True right after an evolve, at the first teen or first adult level; CompleteUpgrade
        /// checks it after raising the level to count an evolution.
        /// </summary>
        public bool EvolvedLastLevel()
        {
			if (m_level == m_parent.TeenLevelStart || m_level == m_parent.AdultLevelStart)
                return true;
            return false;
        }

        public bool HasEvolved()
        {
			return (int)m_level >= (int)m_parent.TeenLevelStart;
        }

        /// <summary>
        /// With orOlder true the result is true for every level, since every phase is child or
        /// older.
        /// </summary>
        public bool IsChild(bool orOlder = false)
        {
			return (int)m_level < (int)m_parent.TeenLevelStart || orOlder;
        }

        /// <summary>
        /// Without orOlder only values 5–9 match; with it, adult levels match as well.
        /// </summary>
        public bool IsTeen(bool orOlder = false)
        {
			return (int)m_level >= (int)m_parent.TeenLevelStart && (orOlder || (int)m_level < (int)m_parent.AdultLevelStart);
        }

        /// <summary>
        /// orOlder has no effect here because adult is the last phase.
        /// </summary>
        public bool IsAdult(bool orOlder = false)
        {
			return (int)m_level >= (int)m_parent.AdultLevelStart;
        }

        /// <summary>
        /// Recipe for the next evolve: the teen recipe while a child, the adult recipe while a
        /// teen, and null once adult.
        /// </summary>
        public List<SpriteEvolveIngredient> GetEvolveRecipe()
        {
            if (IsChild())
                return m_parent.TeenEvolveRecipe;
            if (IsTeen())
                return m_parent.AdultEvolveRecipe;
            return null;
        }

        /// <summary>
        /// Purchase callback. On success the level goes up by one, clamped to the Level enum's
        /// count from EnumUtilities, and the change handler runs. XP and stats come after that
        /// because GetAwardedXPForCurrentLevel and EvolvedLastLevel read the new level. Returns
        /// true whether or not the purchase succeeded.
        /// </summary>
        public  bool CompleteUpgrade(bool success, PlayerStateWriter writer, Vendor.VendorContext context)
        {
            if (success)
            {
                var oldLevel = m_level;
                m_level = (DurableSprite.Level)System.Math.Min((int)m_level + 1,
                    EnumUtilities.GetCount<DurableSprite.Level>() - 1);
                if (OnChangedFunc != null)
                {
                    OnChangedFunc(writer);
                }
                int xpToAward = GetAwardedXPForCurrentLevel();
                if (xpToAward > 0)
                    writer.PlayerState.AddXP(xpToAward);
                // An evolve step counts SpritesEvolved; otherwise reaching Level15 counts
                // SpritesFullyEvolved, and the oldLevel check stops an upgrade that left the level
                // unchanged from counting it again.
                if (EvolvedLastLevel())
				{
					MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.SpritesEvolved, 1L);
				}
				else if (oldLevel != m_level && IsAtMaxLevel())
				{
					MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.SpritesFullyEvolved, 1L);
				}
                HLEventDispatch.GenerateEvent("OnEvolveSprite");
			}

            return true;
        }

        /// <summary>
        /// Uses CompleteUpgrade as the callback, so a successful purchase applies the level change.
        /// </summary>
        public void Upgrade()
        {
            Upgrade(CompleteUpgrade);
        }

        /// <summary>
        /// Outside an evolve level it returns without calling the vendor or the callback.
        /// </summary>
        public void EvolvePayInRings(Vendor.OnPurchaseComplete callback)
        {
            if (!IsInEvolveLevel())
                return;

            Upgrade(callback);
        }

        /// <summary>
        /// The level changes only if the callback passed here applies it, as CompleteUpgrade does.
        /// </summary>
        public void Upgrade(Vendor.OnPurchaseComplete callback)
        {
			MonoSingleton<Vendor>.Instance.AttemptPurchase("SpriteUpgrade", (int)m_level, true, callback);
        }

        /// <summary>
        /// Called after the level has risen: Level6 gives FirstEvolveAwardedXP, Level11 gives
        /// SecondEvolveAwardedXP, Level15 gives MaxLevelAwardedXP, and any other level gives 0.
        /// </summary>
        public int GetAwardedXPForCurrentLevel()
        {
            if (m_level == m_parent.TeenLevelStart)
                return m_parent.FirstEvolveAwardedXP;
            if (m_level == m_parent.AdultLevelStart)
                return m_parent.SecondEvolveAwardedXP;
            if (IsAtMaxLevel())
                return m_parent.MaxLevelAwardedXP;
            return 0;
        }

        public override int RingBreakdownValue
        {
            get 
            {
                // Price by level: a SpriteSellPrices component on the parent's GameObject takes
                // precedence over the database default.
                SpriteSellPrices prices = Parent.gameObject.GetComponent<SpriteSellPrices>();
                if (prices != null) {
                    return prices.GetDurableSellPrice((int)m_level);
                }
                return MonoSingleton<SpriteDatabase>.Instance.GetDefaultDurableSpritePrice((int)m_level); 
            }
        }

        public override UnityEngine.Sprite DisplayImage
        {
            get { return m_parent.DisplayImage((int)m_level); }
        }

        /// <summary>
        /// Image of the next phase: teen while a child and adult otherwise, so teen and adult
        /// sprites both show the adult image.
        /// </summary>
        public override UnityEngine.Sprite DisplayImageEvolved
        {
            get 
            {
                return m_level < m_parent.TeenLevelStart ? m_parent.DisplayImageTeen : m_parent.DisplayImageAdult;
            }
        }

        public override UnityEngine.Sprite ButtonImage
        {
            get { return m_parent.ButtonImage((int)m_level); }
        }
    }
}
