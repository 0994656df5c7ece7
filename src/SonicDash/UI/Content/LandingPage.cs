using System.Collections.Generic;
using UnityEngine;
using SonicDash.Constants;
using SonicDash.Player;
using SonicDash.Sprites;
using SonicDash.Inventory;
using SonicDash.FTUE;

namespace SonicDash.UI.Content
{
    /// <summary>
    /// This class handling the UI element of the landing page. Controlling what happens when the player click
    /// </summary>
    public class LandingPage : MenuPage
    {
        //Selection Slots
        [SerializeField] private CharacterSlotSpecificContent[] m_characterSlots = new CharacterSlotSpecificContent[3];

        private List<SpriteSlotImageSelector> m_spriteSlots;

        [SerializeField] private bool m_useAlternateStartButtons;
        [SerializeField] private GameObject m_standardStartButtons;
        [SerializeField] private GameObject m_alternateStartButtons;

        /// <summary>
        /// Used to start a FreeRun
        /// </summary>
        public void StartGame()
        {
            //If we used the last game mode let's default to the regular Game mode.
            MonoSingleton<CharacterLoader>.Instance.SetRegularCharacterLineUp();
            MonoSingleton<GameFlow>.Instance.GameStartSelected(RunType.FreeRun);
        }
        /// <summary>
        /// Used to see a Mission
        /// </summary>
        public void StartMission()
        {
            //If we used the last game mode let's default to the regular Game mode.
            MonoSingleton<CharacterLoader>.Instance.SetRegularCharacterLineUp();
            MonoSingleton<GameFlow>.Instance.GameStartSelected(RunType.Mission);
        }

        /// <summary>
        /// Should a daily login bonus be showing
        /// </summary>
        public void ShowDailyLoginBonus()
        {

        }

        /// <summary>
        /// Function that's called when the Menu page is showing
        /// </summary>
        public override void Show(object parameters)
        {
            base.Show(parameters);

            //Set the CharacterLoader back to baseline, to ensure no charactes from previous mission run gets moved over and causes a crash.
            MonoSingleton<CharacterLoader>.Instance.SetupDefault();

            RefreshCharacters();

            SetupSpriteSlots();

            if(m_standardStartButtons != null)
            {
                m_standardStartButtons.SetActive(!m_useAlternateStartButtons);
            }
            if(m_alternateStartButtons != null)
            {
                m_alternateStartButtons.SetActive(m_useAlternateStartButtons);
            }

            MonoSingleton<InterstitialAdsManager>.Instance.TryShowDialogs();
        }

        public override void Hide()
        {
            base.Hide();

            if (MenuSystem.Instance.NextPageID == -1254151031)
            {
                OverlaySystem.Instance.HidePage(OverlayPageIdentifier.info);
            }


        }

        /// <summary>
        /// Awake is called when the script instance is being loaded. We use this to set up the sprite slots and characters.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_spriteSlots = new List<SpriteSlotImageSelector>(3);
            Event_PlayerStateLoadComplete(null);
        }

        /// <summary>
        /// Collects the sprite slots and refreshes the characters
        /// </summary>
        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            if(m_spriteSlots.Count == 0)
            {
                m_spriteSlots.AddRange(GetComponentsInChildren<SpriteSlotImageSelector>(true));

                //remove the ftue sprite slot because we don't use it right now
                int removeIndex = 0;
                while (removeIndex != -1)
                {
                    removeIndex = m_spriteSlots.FindIndex(removeIndex, (SpriteSlotImageSelector imageSelector) =>
                    {
                        return imageSelector.gameObject.GetComponent<FTUEHelper>() != null;

                    });
                    if (removeIndex >= 0)
                    {
                        m_spriteSlots.RemoveAt(removeIndex);
                    }
                }
            }

            RefreshCharacters();
        }


        private void SetupSpriteSlots()
        {
            SetupSprite(m_spriteSlots[0], m_spriteSlots[0].Slot);
            SetupSprite(m_spriteSlots[1], m_spriteSlots[1].Slot);
            SetupSprite(m_spriteSlots[2], m_spriteSlots[2].Slot);
        }

        private void RefreshCharacters()
        {
            for(int i = 0; i < 3; ++i)
            {
                SonicDash.Constants.CharacterDefines.Type character = PlayerState.Instance.GetCharacterSlot(i);

                //Update the team info because this may have changed with the character customization
                TeamSwapInformation.UpdateTeam(i, character);

                m_characterSlots[i].SetCharacter(character);
            }

            BroadcastMessage("OnCharacterChange", SendMessageOptions.DontRequireReceiver);
        }

        private void SetupSprite(SpriteSlotImageSelector spriteSlot, int slotNum)
        {
            int spriteSlotValue = PlayerState.Instance.GetSpriteInventoryIndexInSlot(slotNum);

            SpriteInstance sprite = MonoSingleton<SpriteInventory>.Instance.GetSprite(spriteSlotValue);

            if (sprite != null)
            {
                spriteSlot.SetSprite(sprite, true);
            }

        }
    }
}
