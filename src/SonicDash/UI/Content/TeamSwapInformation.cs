/*
 * Keeps one shared record of the three team-swap slots and of the selected slot. It exposes each
 * slot's name, ability and score-bonus text identifiers, colours, sprites, character type, level
 * and multiplier text as properties. Slots are filled in three ways: by the static UpdateTeam
 * overloads, by a coroutine that copies the player's saved slots once PlayerState exists, and by
 * the EnterTunnel event, which refreshes them from the live Team. The slot array and the selection
 * are static, so every instance reads and writes the same data. An unfilled slot falls back to
 * Sonic text identifiers, black, null sprites, level 0 or "+0%".
 */
using UnityEngine;

using System.Collections;

using Lorsalio.Localisation;

using SonicDash.Constants;
using SonicDash.Gameplay;
using SonicDash.Core;
using SonicDash.UI;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Progress;
using SonicDash.Player.Components;

namespace SonicDash.UI.Content
{

    public class TeamSwapInformation : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances. Index 0–2 holds the info for that slot, or null until it is
        /// filled. Every getter checks for null before reading, so an unfilled slot returns a
        /// default instead of throwing.
        /// </summary>
        private static TeamSwapCharacterInformation[] s_chars = new TeamSwapCharacterInformation[3];


        /// <summary>
        /// Index into s_chars read by every Selected_ property. It starts at 0 and changes only
        /// through SelectedSlot, which does no range check, so a value outside 0–2 makes those
        /// getters throw IndexOutOfRangeException.
        /// </summary>
        private static int s_selectedSlot = 0;


        // Score Multiplyier Info
        public LanguageStringIdentifier StageScoreMultiplierName
        {
            // Reads the next stage score criterion from the StageScoreMultiplier singleton on
            // every get, so the value follows the singleton and is never cached here.
            get { return StageScoreMultiplier.Instance.GetNextCriteriaStringIdentifier; }
            // The empty setter discards any assigned value, as does every setter in this class, so
            // slot data changes only through the static methods and the event handler below.
            set {}
        }
        public float StageScoreMultiplierValue
        {
            get { return StageScoreMultiplier.Instance.GetNextMultiplierValue; }
            set {}
        }
        
        // Team Swap 0 Info
        
        public bool Slot0_Active
        {
            // A slot counts as inactive only when it holds info whose character is None; an
            // unfilled (null) slot still reports true.
            get {   if (s_chars[0] != null && s_chars[0].m_character == CharacterDefines.Type.None)
                        return false;
                    return true;
            }
            set {   }
        }
        
        public LanguageStringIdentifier Slot0_Name
        {
            // An unfilled slot falls back to Sonic's identifiers for the name, ability and
            // score-bonus text, so Sonic's text shows until the team is loaded.
            get { if(s_chars[0] == null) return LanguageStringIdentifier.NAME_SONIC;
                return s_chars[0].Name;
                }
            set {   }
        }
        public LanguageStringIdentifier Slot0_AbilityShortDescription
        {
            get {   if(s_chars[0] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_SHORT;
                    return s_chars[0].AbilityShortDescription;
                }
            set {   }
        }
        public LanguageStringIdentifier Slot0_AbilityLongDescription
        {
            get {   if(s_chars[0] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_LONG;
                    return s_chars[0].AbilityLongDescription;
                }
            set {   }
        }
        public LanguageStringIdentifier Slot0_ScoreBonusShortDescription
        {
            get {   if(s_chars[0] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_SHORT;
                    return s_chars[0].ScoreBonusShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot0_ScoreBonusLongDescription
        {
            get {   if (s_chars[0] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_LONG;
                    return s_chars[0].ScoreBonusLongDescription; 
                }
            set {   }
        }
        
        public Color Slot0_GradientStart
        {
            // For an unfilled slot, colour getters fall back to black and sprite getters to null.
            get {   if (s_chars[0] == null) return Color.black;
                    return s_chars[0].GradientStart; 
                }
            set {   }
        }
        public Color Slot0_GradientEndColor
        {
            get {   if (s_chars[0] == null) return Color.black;
                    return s_chars[0].GradientEnd; 
                }
            set {   }
        }
        public Color Slot0_CharacterAccentColor
        {
            get {   if (s_chars[0] == null) return Color.black;
                    return s_chars[0].AccentColour;
                }
            set {   }
        }
        
        public Sprite Slot0_Image
        {
            get {   if (s_chars[0] == null) return null;
                    return s_chars[0].JunctionImage;
                }
            set {   }
        }
        
        public Sprite Slot0_CharacterImage
        {
            get {   if (s_chars[0] == null) return null;
                    return s_chars[0].m_characterImage;
                }
            set {   }
        }
        
        public CharacterDefines.Type Slot0_Character
        {
            get {   if (s_chars[0] == null) return CharacterDefines.Type.None;
                    return s_chars[0].m_character;
                }
            set {   }
        }
        
        public int Slot0_Level
        {
            // The level comes from the slot's info via GetLevel; an unfilled slot reports 0.
            get {   if(s_chars[0] == null) return 0;
                    return s_chars[0].GetLevel();
                }
            set {   }
        } 

        public LanguageStringIdentifier Slot0_MultiplierType
        {
            get {   if (s_chars[0] == null) return LanguageStringIdentifier.LABEL_MULTIPLIER; 
                    return s_chars[0].scoreMultiplierType; 
                }
            set {   } 
        }

        public string Slot0_MultiplierValue
        {
            get { if (s_chars[0] == null) return "+0%";
                    // GetUpgradableMultiplierValue writes the multiplier into value by reference.
                    // The text shows how far the multiplier is above 1 as a percentage: 1.25 gives
                    // 100 × 0.25 = "+25%".
                    float value = 0f; MonoSingleton<CharacterAbilityLevels>.Instance.GetUpgradableMultiplierValue(s_chars[0].m_character, ref value);
                    return string.Format("+{0}%", (100.0f * (value - 1.0f)));
                }
            set { }
        }


        // Team Swap 1 Info
        public LanguageStringIdentifier Slot1_Name
        {
            // Slot 1 mirrors slot 0, with the same fallbacks, reading s_chars[1].
            get {   if(s_chars[1] == null) return LanguageStringIdentifier.NAME_SONIC; 
                    return s_chars[1].Name; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot1_AbilityShortDescription
        {
            get {   if(s_chars[1] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_SHORT; 
                    return s_chars[1].AbilityShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot1_AbilityLongDescription
        {
            get {   if(s_chars[1] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_LONG; 
                    return s_chars[1].AbilityLongDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot1_ScoreBonusShortDescription
        {
            get {   if(s_chars[1] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_SHORT; 
                    return s_chars[1].ScoreBonusShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot1_ScoreBonusLongDescription
        {
            get {   if (s_chars[1] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_LONG; 
                    return s_chars[1].ScoreBonusLongDescription; 
                }
            set {   }
        }
        
        public Color Slot1_GradientStart
        {
            get {   if (s_chars[1] == null) return Color.black;
                    return s_chars[1].GradientStart; 
                }
            set {   }
        }
        public Color Slot1_GradientEndColor
        {
            get {   if (s_chars[1] == null) return Color.black;
                    return s_chars[1].GradientEnd; 
                }
            set {   }
        }
        public Color Slot1_CharacterAccentColor
        {
            get {   if (s_chars[1] == null) return Color.black;
                    return s_chars[1].AccentColour; 
                }
            set {   }
        }

        public Sprite Slot1_Image
        {
            get {   if (s_chars[1] == null) return null;
                    return s_chars[1].JunctionImage;
                }
            set {   }
        }
        
        public Sprite Slot1_CharacterImage
        {
            get {   if (s_chars[1] == null) return null;
                    return s_chars[1].m_characterImage;
                }
            set {   }
        }
        
        public CharacterDefines.Type Slot1_Character
        {
            get {   if (s_chars[1] == null) return CharacterDefines.Type.None;
                    return s_chars[1].m_character;
                }
            set {   }
        }
        
        public int Slot1_Level
        {
            get {   if(s_chars[1] == null) return 0;
                    return s_chars[1].GetLevel();
                }
            set {   }
        }

        public LanguageStringIdentifier Slot1_MultiplierType
        {
            get {   if (s_chars[1] == null) return LanguageStringIdentifier.LABEL_MULTIPLIER; 
                    return s_chars[1].scoreMultiplierType; 
                }
            set {   }
        }

        public string Slot1_MultiplierValue
        {
            get {   if (s_chars[1] == null) return "+0%";
                    float value = 0f; MonoSingleton<CharacterAbilityLevels>.Instance.GetUpgradableMultiplierValue(s_chars[1].m_character, ref value);
                    return string.Format("+{0}%", (100.0f * (value - 1.0f))); 
                }
            set {   } 
        }


        // TrammSwap 2 Info
        public bool Slot2_Active
        {
            // Same rule as Slot0_Active: false only for filled info whose character is None.
            // Event_EnterTunnel stores exactly that in slot 2 when it moves that slot's character
            // to the front.
            get {   if (s_chars[2] != null && s_chars[2].m_character == CharacterDefines.Type.None)
                        return false;
                    return true; 
                    
                }
            set {   }
        }
        
        
        public LanguageStringIdentifier Slot2_Name
        {
            get {   if(s_chars[2] == null) return LanguageStringIdentifier.NAME_SONIC; 
                    return s_chars[2].Name; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot2_AbilityShortDescription
        {
            get {   if(s_chars[2] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_SHORT; 
                    return s_chars[2].AbilityShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot2_AbilityLongDescription
        {
            get {   if(s_chars[2] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_LONG; 
                    return s_chars[2].AbilityLongDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot2_ScoreBonusShortDescription
        {
            get {   if(s_chars[2] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_SHORT; 
                    return s_chars[2].ScoreBonusShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Slot2_ScoreBonusLongDescription
        {
            get {   if (s_chars[2] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_LONG; 
                    return s_chars[2].ScoreBonusLongDescription; 
                }
            set {   }
        }
        
        public Color Slot2_GradientStart
        {
            get {   if (s_chars[2] == null) return Color.black;
                    return s_chars[2].GradientStart; 
                }
            set {   }
        }
        public Color Slot2_GradientEndColor
        {
            get {   if (s_chars[2] == null) return Color.black;
                    return s_chars[2].GradientEnd; 
                }
            set {   }
        }

        public Color Slot2_CharacterAccentColor
        {
            get {   if (s_chars[2] == null) return Color.black;
                    return s_chars[2].AccentColour;
                }
            set {   }
        }

        public Sprite Slot2_Image
        {
            get {   if (s_chars[2] == null) return null;
                    return s_chars[2].JunctionImage;
                }
            set {   }
        }
        
        public Sprite Slot2_CharacterImage
        {
            get {   if (s_chars[2] == null) return null;
                    return s_chars[2].m_characterImage;
                }
            set {   }
        }

        public CharacterDefines.Type Slot2_Character
        {
            // Returns None both for an unfilled slot and for info whose character is None.
            get {   if (s_chars[2] == null || s_chars[2].m_character == CharacterDefines.Type.None) return CharacterDefines.Type.None;
                    return s_chars[2].m_character;
                }
            set {   }
        }
        
        public int Slot2_Level
        {
            get {   if(s_chars[2] == null) return 0;
                    return s_chars[2].GetLevel();
                }
            set {   }
        }

        public LanguageStringIdentifier Slot2_MultiplierType
        {
            get {   if (s_chars[2] == null) return LanguageStringIdentifier.LABEL_MULTIPLIER; 
                    return s_chars[2].scoreMultiplierType; 
                }
            set {   } 
        }

        public string Slot2_MultiplierValue
        {
            get { if (s_chars[2] == null) return "+0%";
                    float value = 0f; MonoSingleton<CharacterAbilityLevels>.Instance.GetUpgradableMultiplierValue(s_chars[2].m_character, ref value);
                    return string.Format("+{0}%", (100.0f * (value - 1.0f))); 
                }
            set {   } 
        }


        // Selected Info

        public LanguageStringIdentifier Selected_Name
        {
            // The Selected_ properties read whichever slot SelectedSlot last chose, with the same
            // fallbacks as the per-slot properties.
            get {   if(s_chars[s_selectedSlot] == null) return LanguageStringIdentifier.NAME_SONIC; 
                    return s_chars[s_selectedSlot].Name; 
                }
            set {   }
        }
        public LanguageStringIdentifier Selected_AbilityShortDescription
        {
            get {   if(s_chars[s_selectedSlot] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_SHORT; 
                    return s_chars[s_selectedSlot].AbilityShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Selected_AbilityLongDescription
        {
            get {   if(s_chars[s_selectedSlot] == null) return LanguageStringIdentifier.SIGNATURE_ABILITY_SONIC_LONG; 
                    return s_chars[s_selectedSlot].AbilityLongDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Selected_ScoreBonusShortDescription
        {
            get {   if(s_chars[s_selectedSlot] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_SHORT; 
                    return s_chars[s_selectedSlot].ScoreBonusShortDescription; 
                }
            set {   }
        }
        public LanguageStringIdentifier Selected_ScoreBonusLongDescription
        {
            get {   if(s_chars[s_selectedSlot] == null) return LanguageStringIdentifier.SCORE_MULTIPLIER_SONIC_LONG; 
                    return s_chars[s_selectedSlot].ScoreBonusLongDescription; 
                }
            set {   }
        }
        
        public Color Selected_GradientStart
        {
            get {   if(s_chars[s_selectedSlot] == null) return Color.black;
                    return s_chars[s_selectedSlot].GradientStart; 
                }
            set {   }
        }
        public Color Selected_GradientEndColor
        {
            get {   if(s_chars[s_selectedSlot] == null) return Color.black;
                    return s_chars[s_selectedSlot].GradientEnd; 
                }
            set {   }
        }
        public Color Selected_CharacterAccentColor
        {
            get {   if(s_chars[s_selectedSlot] == null) return Color.black;
                    return s_chars[s_selectedSlot].AccentColour;
                }
            set {   }
        }

        public Sprite Selected_Image
        {
            get {   if (s_chars[s_selectedSlot] == null) return null;
                    return s_chars[s_selectedSlot].JunctionImage;
                }
            set {   }
        }

        /// <summary>
        /// The background image is offered only for the selected slot; it is null when that slot is
        /// unfilled.
        /// </summary>
        public Sprite Selected_Background
        {
            get
            {
                if (s_chars[s_selectedSlot] == null)
                    return null;
                return s_chars[s_selectedSlot].BackgroundImage;
            }
            set { }
        }
        public CharacterDefines.Type Selected_Character
        {
            get {   if (s_chars[s_selectedSlot] == null) return CharacterDefines.Type.None;
                    return s_chars[s_selectedSlot].m_character;
                }
            set {   }
        }
        
        public int Selected_Level
        {
            get {   if(s_chars[s_selectedSlot] == null) return 0;
                    return s_chars[s_selectedSlot].GetLevel();
                }
            set {   }
        }

        /// <summary>
        /// Sets which slot the Selected_ properties read. The value is stored as given and must be
        /// 0–2 for those getters to work.
        /// </summary>
        public static void SelectedSlot(int slot)
        {
            s_selectedSlot = slot;
        }
        
        /// <summary>
        /// Looks up the character's info through CharacterInformationController and stores it. The
        /// slot must be 0–2 or the array write throws. For None, the stored info is whatever the
        /// controller returns for None, and the Active properties treat it as inactive when its
        /// character is None.
        /// </summary>
        public static void UpdateTeam(int slot, CharacterDefines.Type character)
        {
            s_chars[slot] = CharacterInformationController.Instance.GetTeamSwapCharacterInformation(character);
        }

        /// <summary>
        /// Stores the given info directly. A null argument returns the slot to its defaults and
        /// makes IsInitialised false.
        /// </summary>
        public static void UpdateTeam(int slot, TeamSwapCharacterInformation characterInfo)
        {
            s_chars[slot] = characterInfo;
        }

        /// <summary>
        /// True only once all three slots are non-null, whether WaitOnTeam, UpdateTeam or
        /// Event_EnterTunnel filled them.
        /// </summary>
        public static bool IsInitialised()
        {
            for(int i = 0; i < s_chars.Length; ++i)
            {
                if(s_chars[i] == null)
                    return false;
            }

            return true;
        }
      
        void Start()
        {
            // Registers for the EnterTunnel event, which Event_EnterTunnel handles. OnDestroy
            // unregisters the same name, so the registration lasts exactly as long as the
            // component.
            HLEventDispatch.RegisterInterest("EnterTunnel", this);

            // Only slot 0 is checked. Because the array is static, an earlier instance may already
            // have filled it, and then no coroutine starts.
            if (s_chars[0] == null)
            {
                StartCoroutine(WaitOnTeam());
            }
        }
        void OnDestroy()
        {
            HLEventDispatch.UnregisterInterest("EnterTunnel", this);
        }

        /// <summary>
        /// Waits for PlayerState, then loads all three saved slots and tells this object's
        /// hierarchy that the characters changed.
        /// </summary>
        IEnumerator WaitOnTeam()
        {
            // Yielding null resumes on the next frame, so this polls once per frame until the
            // PlayerState singleton exists; reading slots earlier would dereference null.
            while(PlayerState.Instance == null)
            {
                yield return null;
            }

            // Each slot's character type comes from the saved player state, and UpdateTeam turns
            // it into display info.
            UpdateTeam(0, PlayerState.Instance.GetCharacterSlot(0));
            UpdateTeam(1, PlayerState.Instance.GetCharacterSlot(1));
            UpdateTeam(2, PlayerState.Instance.GetCharacterSlot(2));

            // BroadcastMessage calls OnCharacterChange on this GameObject and its children;
            // DontRequireReceiver avoids an error when none of them defines it.
            BroadcastMessage("OnCharacterChange", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Rebuilds the slots from the live Team when entering a tunnel, moving the character in
        /// team slot 2 to the front when team slot 0 is empty. For a team of None, A, B: s=0 sets
        /// addToFront and leaves s_chars[0] as it was, s=1 stores A, and s=2 stores B in s_chars[0]
        /// and None info in s_chars[2]. The result is B, A, None.
        /// </summary>
        void Event_EnterTunnel()
        {
            bool addToFront = false;
            // Loops over s_chars.Length (3) team positions, so Team is asked for positions 0–2.
            for(int s = 0; s < s_chars.Length; ++s)
            {
                CharacterDefines.Type t = Team.Instance.GetCharacterType(s);
                if(t != CharacterDefines.Type.None)
                {
                    // The move applies only at position 2. Slot 1 is always copied in place, and
                    // an empty team position 1 or 2 leaves its entry unchanged.
                    if(addToFront && s == 2)
                    {
                        s_chars[0] = CharacterInformationController.Instance.GetTeamSwapCharacterInformation(t);
                        s_chars[2] = CharacterInformationController.Instance.GetTeamSwapCharacterInformation(CharacterDefines.Type.None);
                    }
                    else
                        s_chars[s] = CharacterInformationController.Instance.GetTeamSwapCharacterInformation(t);
                }else{
                    // Only an empty team position 0 sets the flag, and it stays set for the rest
                    // of the loop.
                    if(s == 0)
                        addToFront = true;
                }
            }
        }
    }
}
