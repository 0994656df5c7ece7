/*
 * Binds a character's unlock details to a UI panel, filling the text label on enable with a
 * localised unlock-requirement string formatted with that character's unlock level. Purchase cost,
 * unlock-level text, purchase-group flag and lock flag are public fields with getter/setter pairs.
 * Only setting the lock flag has a side effect, swapping the character image between greyscale and
 * default materials.
 */
using UnityEngine;
using UnityEngine.UI;
using SonicDash.Constants;
using SonicDash.Player;
using Lorsalio.Localisation;
using static Lorsalio.Localisation.HLLanguage;

namespace SonicDash.Inventory
{
    public class CharacterUnlockCostsBinding : MonoBehaviour
    {
        [SerializeField] private CharacterDefines.Type m_character;

        public string PurchaseCost = "0";
        public string LevelUnlockedAt = "0";
        public bool PurchaseGroupEnable = true;
        /// <summary>
        /// Assigning this field directly skips the material swap, so only SetIsLocked keeps the
        /// image in step.
        /// </summary>
        public bool IsLocked = true;

        [SerializeField] private Text m_unlocksText;

        [SerializeField] private Image m_charImage;
        [SerializeField] private Material m_defaultMaterial;
        [SerializeField] private Material m_greyscaleMaterial;

        /// <summary>
        /// Rebuilds the requirement text each time the object becomes active, not only once.
        /// </summary>
        private void OnEnable()
        {
            CharacterUnlockedAtLevel();
        }

        public string GetPurchaseCostText()
        {
            return PurchaseCost;
        }

        public void SetPurchaseCostText(string text)
        {
            PurchaseCost = text;
        }

        public string GetLevelUnlockedAtText()
        {
            return LevelUnlockedAt;
        }

        public void SetLevelUnlockedAtText(string text)
        {
            LevelUnlockedAt = text;
        }

        public bool GetPurchaseGroupEnable()
        {
            return PurchaseGroupEnable;
        }

        public void SetPurchaseGroupEnable(bool b)
        {
            PurchaseGroupEnable = b;
        }

        public bool GetIsLocked()
        {
            return IsLocked;
        }

        public void SetIsLocked(bool b)
        {
            IsLocked = b;
            if (IsLocked)
                m_charImage.material = m_greyscaleMaterial;
            else
                m_charImage.material = m_defaultMaterial;
        }

        public void CharacterUnlockedAtLevel()
        {
            string text = Strings.GetString(LanguageStringIdentifier.CHARACTER_UNLOCK_REQUIREMENTS);

            var CII = CharacterInformationController.Instance.GetTeamSwapCharacterInformation (m_character);
            // The stored level is shifted by one before it fills the {0} placeholder, so an
            // m_unlocksAtLevel of 4 shows as 5.
            text = string.Format (text, CII.m_unlocksAtLevel+1);

            m_unlocksText.text = text;
        }
    }
}
