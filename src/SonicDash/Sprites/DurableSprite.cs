/*
 * Inspector data for durable sprites, which grow through fifteen levels in three phases: child,
 * teen and adult. Each phase has its own display and button image. The Level enum sets the
 * numbering: Level1 is 0, the teen phase starts at Level6 (5) and the adult phase at Level11 (10).
 * DisplayImage and ButtonImage pick a phase image from an integer level. DurableSpriteInstance
 * drives upgrades, evolve checks and XP awards from the phase boundaries and the XP values held
 * here. Two ingredient lists hold the recipe for each evolve step.
 */
namespace SonicDash.Sprites
{
    using SonicDash.Constants;
    using SonicDash.Extensions;
    using SonicDash.Utils;
    using System.Collections.Generic;
    using UnityEngine;
    using Lorsalio.Localisation;

    public class DurableSprite : Sprite
    {
		/// <summary>
		/// Values run contiguously from 0, so a level cast to int serves directly as an array
		/// index; LevelMax comes after Level15 and equals 15.
		/// </summary>
		public enum Level
		{
			Level1 = 0,
			Level2,
			Level3,
			Level4,
			Level5,
			Level6,
			Level7,
			Level8,
			Level9,
			Level10,
			Level11,
			Level12,
			Level13,
			Level14,
			Level15,
			LevelMax,

			/// <summary>
			/// These are aliases, not new levels: they share values with Level6 and Level11, the
			/// same levels TeenLevelStart and AdultLevelStart return.
			/// </summary>
			LevelTeenStart = Level6,
			LevelAdultStart = Level11,
		}
		
        /// <summary>
        /// Child, teen and adult art; DisplayImage(int) chooses among them by level, and an
        /// unassigned field is returned as null.
        /// </summary>
        [SerializeField]
        private UnityEngine.Sprite m_displayImageChild = null;

        [SerializeField]
        private UnityEngine.Sprite m_displayImageTeen = null;
        
        [SerializeField]
        private UnityEngine.Sprite m_displayImageAdult = null;
        
        [SerializeField]
        private UnityEngine.Sprite m_buttonImageChild = null;

        [SerializeField]
        private UnityEngine.Sprite m_buttonImageTeen = null;
        
        [SerializeField]
        private UnityEngine.Sprite m_buttonImageAdult = null;

        /// <summary>
        /// XP for reaching the first evolve, the second evolve and the maximum level.
        /// CompleteUpgrade adds a value only when it is above zero, so 0 awards nothing.
        /// </summary>
        [SerializeField]
        private int m_firstEvolveAwardedXP = 0;

        [SerializeField]
        private int m_secondEvolveAwardedXP = 0;

        [SerializeField]
        private int m_maxLevelAwardedXP = 0;

        /// <summary>
        /// Hidden in the inspector but still serialized; the initializer supplies default entries,
        /// each built from a sprite type and a level cast to int.
        /// </summary>
        [HideInInspector, SerializeField]
        private List<SpriteEvolveIngredient> m_teenEvolveRecipe = new List<SpriteEvolveIngredient>
        {
			new SpriteEvolveIngredient(SpriteDefines.SpriteType.None, (int)Level.Level1),
			new SpriteEvolveIngredient(SpriteDefines.SpriteType.Durable, (int)Level.Level2),
        };

        /// <summary>
        /// Recipe for the teen-to-adult step, with three entries by default;
        /// DurableSpriteInstance.GetEvolveRecipe returns it for teen sprites.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<SpriteEvolveIngredient> m_adultEvolveRecipe = new List<SpriteEvolveIngredient>
        {
			new SpriteEvolveIngredient(SpriteDefines.SpriteType.Consumable, (int)Level.Level1),
			new SpriteEvolveIngredient(SpriteDefines.SpriteType.Durable, (int)Level.Level2),
			new SpriteEvolveIngredient(SpriteDefines.SpriteType.Durable, (int)Level.Level6),
        };

        /// <summary>
        /// Returns the stored list object itself, so a caller that edits it edits this sprite's
        /// recipe.
        /// </summary>
        public List<SpriteEvolveIngredient> GetTeenEvolveRecipe()
        {
            return m_teenEvolveRecipe;
        }

        public List<SpriteEvolveIngredient> GetAdultEvolveRecipe()
        {
            return m_adultEvolveRecipe;
        }

        public DurableSprite()
        {
            
        }
		
        public UnityEngine.Sprite DisplayImageChild
        {
            get { return m_displayImageChild; }
        }
        
        public UnityEngine.Sprite DisplayImageTeen
        {
            get { return m_displayImageTeen; }
        }
        
        public UnityEngine.Sprite DisplayImageAdult
        {
            get { return m_displayImageAdult; }
        }

		/// <summary>
		/// Phase test on a raw int: 0–4 gives the child image, 5–9 the teen image, and 10 or more
		/// (LevelMax included) the adult image. Example: 7 is not below 5 but is below 10, so it
		/// gets the teen image.
		/// </summary>
		public UnityEngine.Sprite DisplayImage(int level)
		{
			if (level < (int)TeenLevelStart)
			{
				return DisplayImageChild;
			}
			else if (level < (int)AdultLevelStart)
			{
				return DisplayImageTeen;
			}
			else
			{
				return DisplayImageAdult;
			}
		}
        
        public UnityEngine.Sprite ButtonImageChild
        {
            get { return m_buttonImageChild; }
        }

        public UnityEngine.Sprite ButtonImageTeen
        {
            get { return m_buttonImageTeen; }
        }
        
        public UnityEngine.Sprite ButtonImageAdult
        {
            get { return m_buttonImageAdult; }
        }

		/// <summary>
		/// Uses the same thresholds as DisplayImage, so the button and display images change phase
		/// at the same levels.
		/// </summary>
		public UnityEngine.Sprite ButtonImage(int level)
		{
			if (level < (int)TeenLevelStart)
			{
				return ButtonImageChild;
			}
			else if (level < (int)AdultLevelStart)
			{
				return ButtonImageTeen;
			}
			else
			{
				return ButtonImageAdult;
			}
		}

		/// <summary>
		/// Last child level (Level5, value 4). An instance here counts as at an evolve level, and
		/// one upgrade takes it to TeenLevelStart.
		/// </summary>
		public Level EvolveToTeenLevel
		{
			get { return Level.Level5; }
		}

		/// <summary>
		/// Last teen level (Level10, value 9), one step below AdultLevelStart.
		/// </summary>
		public Level EvolveToAdultLevel
		{
			get { return Level.Level10; }
		}

		/// <summary>
		/// Returns Level6, the same value as the LevelTeenStart alias; every level below it is
		/// child.
		/// </summary>
		public Level TeenLevelStart
		{
			get{ return Level.Level6; }
		}

		/// <summary>
		/// Returns Level11, equal to LevelAdultStart; this level and above are adult.
		/// </summary>
		public Level AdultLevelStart
		{
			get{ return Level.Level11; }
		}

        /// <summary>
        /// Property form of the same list that GetTeenEvolveRecipe returns.
        /// </summary>
        public List<SpriteEvolveIngredient> TeenEvolveRecipe
        {
            get { return m_teenEvolveRecipe; }
        }

        public List<SpriteEvolveIngredient> AdultEvolveRecipe
        {
            get { return m_adultEvolveRecipe; }
        }

        /// <summary>
        /// Returned by DurableSpriteInstance.GetAwardedXPForCurrentLevel when the level equals
        /// TeenLevelStart.
        /// </summary>
        public int FirstEvolveAwardedXP
        {
            get { return m_firstEvolveAwardedXP; }
        }

        public int SecondEvolveAwardedXP
        {
            get { return m_secondEvolveAwardedXP; }
        }

        public int MaxLevelAwardedXP
        {
            get { return m_maxLevelAwardedXP; }
        }
    }
}
