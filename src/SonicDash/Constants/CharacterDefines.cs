/*
 * The playable characters: their type, their index in saved bit masks and arrays, and the
 * language string ids of their names, abilities and score bonuses.
 */
using Lorsalio.Localisation;

namespace SonicDash.Constants
{
    public static class CharacterDefines
    {
        /// <summary>
        /// Playable types take the values 1 upwards in declaration order. The four names at the end
        /// are aliases for existing values, not new types.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// None is 0, so a zero-filled array of types reads as every slot empty.
            /// </summary>
            None = 0,
            Sonic,
            Tails,
            Knuckles,
            Amy,
            Sticks,
            Shadow,

            /// <summary>
            /// These aliases share their values with earlier members, so a switch over Type cannot
            /// give them cases of their own. Enum.ToString on such a value may also return any one
            /// of its names.
            /// </summary>
            Unknown = None,
            INVALID_CHARACTER = None,
            kSonic = Sonic,
        }

        // One more than the highest character id; sizes the per-character arrays of the save.
        public const int NumCharacterIDs = (int)Type.Shadow + 1;

        /// <summary>
        /// The id is simply the enum value: the first playable type is 1 and the empty type is 0.
        /// Masks built from it, as in SetCharacterUnlocked, never use bit 0 for a real character,
        /// and arrays indexed by it need NumCharacterIDs entries.
        /// </summary>
        public static int GetCharacterID(Type character)
        {
            return (int)character;
        }

        /// <summary>
        /// Returns the name string for a playable type. It returns LanguageStringIdentifier.None
        /// for None and for any value outside the six playable types.
        /// </summary>
        public static LanguageStringIdentifier GetLocalisedName(Type character)
        {
            return Pick(character, LanguageStringIdentifier.NAME_SONIC, LanguageStringIdentifier.NAME_TAILS, LanguageStringIdentifier.NAME_KNUCKLES,
                LanguageStringIdentifier.NAME_AMY, LanguageStringIdentifier.NAME_STICKS, LanguageStringIdentifier.NAME_SHADOW);
        }

        /// <summary>
        /// shortText is checked first, so it wins when both flags are true. With neither flag set,
        /// the plain text is returned.
        /// </summary>
        public static LanguageStringIdentifier GetLocalisedSignatureAbility(Type character, bool shortText = false, bool longText = false)
        {
            if (shortText)
            {
                return Pick(character, LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_SHORT, LanguageStringIdentifier.SIGNATURE_ABILITY_TAILS_SHORT,
                    LanguageStringIdentifier.SIGNATURE_ABILITY_KNUCKLES_SHORT, LanguageStringIdentifier.SIGNATURE_ABILITY_AMY_SHORT,
                    LanguageStringIdentifier.SIGNATURE_ABILITY_STICKS_SHORT, LanguageStringIdentifier.SIGNATURE_ABILITY_SHADOW_SHORT);
            }
            if (longText)
            {
                return Pick(character, LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_LONG, LanguageStringIdentifier.SIGNATURE_ABILITY_TAILS_LONG,
                    LanguageStringIdentifier.SIGNATURE_ABILITY_KNUCKLES_LONG, LanguageStringIdentifier.SIGNATURE_ABILITY_AMY_LONG,
                    LanguageStringIdentifier.SIGNATURE_ABILITY_STICKS_LONG, LanguageStringIdentifier.SIGNATURE_ABILITY_SHADOW_LONG);
            }
            return Pick(character, LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC, LanguageStringIdentifier.SIGNATURE_ABILITY_TAILS,
                LanguageStringIdentifier.SIGNATURE_ABILITY_KNUCKLES, LanguageStringIdentifier.SIGNATURE_ABILITY_AMY,
                LanguageStringIdentifier.SIGNATURE_ABILITY_STICKS, LanguageStringIdentifier.SIGNATURE_ABILITY_SHADOW);
        }

        /// <summary>
        /// This chooses the text length in the same order as the ability texts: short, then long,
        /// then plain. Any non-playable type yields LanguageStringIdentifier.None.
        /// </summary>
        public static LanguageStringIdentifier GetLocalisedScoreBonusDescription(Type character, bool shortText = false, bool longText = false)
        {
            if (shortText)
            {
                return Pick(character, LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_SHORT, LanguageStringIdentifier.SCORE_MULTIPLIER_TAILS_SHORT,
                    LanguageStringIdentifier.SCORE_MULTIPLIER_KNUCKLES_SHORT, LanguageStringIdentifier.SCORE_MULTIPLIER_AMY_SHORT,
                    LanguageStringIdentifier.SCORE_MULTIPLIER_STICKS_SHORT, LanguageStringIdentifier.SCORE_MULTIPLIER_SHADOW_SHORT);
            }
            if (longText)
            {
                return Pick(character, LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_LONG, LanguageStringIdentifier.SCORE_MULTIPLIER_TAILS_LONG,
                    LanguageStringIdentifier.SCORE_MULTIPLIER_KNUCKLES_LONG, LanguageStringIdentifier.SCORE_MULTIPLIER_AMY_LONG,
                    LanguageStringIdentifier.SCORE_MULTIPLIER_STICKS_LONG, LanguageStringIdentifier.SCORE_MULTIPLIER_SHADOW_LONG);
            }
            return Pick(character, LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC, LanguageStringIdentifier.SCORE_MULTIPLIER_TAILS,
                LanguageStringIdentifier.SCORE_MULTIPLIER_KNUCKLES, LanguageStringIdentifier.SCORE_MULTIPLIER_AMY,
                LanguageStringIdentifier.SCORE_MULTIPLIER_STICKS, LanguageStringIdentifier.SCORE_MULTIPLIER_SHADOW);
        }

        /// <summary>
        /// Several types share a multiplier type. The first two playable types map to distance, the
        /// third and fifth to enemy, and the fourth and sixth to combo.
        /// </summary>
        public static LanguageStringIdentifier GetLocalisedScoreMultiplierType(Type character)
        {
            return Pick(character, LanguageStringIdentifier.SCORE_MULTIPLIER_TYPE_DISTANCE, LanguageStringIdentifier.SCORE_MULTIPLIER_TYPE_DISTANCE,
                LanguageStringIdentifier.SCORE_MULTIPLIER_TYPE_ENEMY, LanguageStringIdentifier.SCORE_MULTIPLIER_TYPE_COMBO,
                LanguageStringIdentifier.SCORE_MULTIPLIER_TYPE_ENEMY, LanguageStringIdentifier.SCORE_MULTIPLIER_TYPE_COMBO);
        }

        /// <summary>
        /// The six identifiers are positional and must follow the enum's declaration order;
        /// swapping two arguments silently swaps two characters' texts. A value with no case, such
        /// as None, falls through to LanguageStringIdentifier.None.
        /// </summary>
        private static LanguageStringIdentifier Pick(Type character, LanguageStringIdentifier sonic, LanguageStringIdentifier tails,
            LanguageStringIdentifier knuckles, LanguageStringIdentifier amy, LanguageStringIdentifier sticks, LanguageStringIdentifier shadow)
        {
            switch (character)
            {
                case Type.Sonic: return sonic;
                case Type.Tails: return tails;
                case Type.Knuckles: return knuckles;
                case Type.Amy: return amy;
                case Type.Sticks: return sticks;
                case Type.Shadow: return shadow;
            }
            return LanguageStringIdentifier.None;
        }
    }
}
