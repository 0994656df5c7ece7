/*
 * Character select and its info dialog, the sprite pages, VIP: each reached from the landing page
 * by its buttons, as a player would.
 */
using System;
using System.Linq;
using SonicDash;
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharactersSpritesVipTests
{
    // Taps the handler of the active component of that type on the object of that name.
    private static void Tap<T>(string name, Action<T> handler) where T : MonoBehaviour
    {
        handler(Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), button => button.name == name));
        Game.Frames(5);
    }

    private static void OpenFromLanding(MenuPageIdentifier page)
    {
        PagesTests.BootToLanding();
        Tap<OpenMenuPage>(page.ToString(), button => button.OpenPage());
        Game.Until(() => PagesTests.OnPage(page), 200);
    }

    private static string Label(Component page, string name)
    {
        return page.GetComponentsInChildren<Text>(true).First(text => text.name == name).text;
    }

    private static void Give(int rings, int redStarRings)
    {
        using (PlayerStateWriter writer = new PlayerStateWriter("Test currency"))
        {
            writer.PlayerState.AddRings(rings);
            writer.PlayerState.AddFreeRedStarRings(redStarRings);
        }
    }

    private static DialogPage InfoDialog
    {
        get { return GuiPageRegistry.Instance.GetGuiPageIfLoaded<DialogPage>((int)DialogPageIdentifier.character_select_info); }
    }

    [Fact]
    public void ACharacterIsBoughtPutInTheTeamAndUpgradedForItsXP()
    {
        OpenFromLanding(MenuPageIdentifier.characterselect);
        Assert.Equal("Reach level 1 to unlock", Label(CharacterSelectPage.Instance, "UnlocksAt"));
        Give(500, 5);
        Tap<CharacterSelectButton>("Tails", entry => entry.Select());
        Assert.Equal("Tails", Label(InfoDialog, "NameString"));
        Assert.Equal("10", Label(InfoDialog, "PurchaseCharacterCost"));
        Assert.Equal("+0%", Label(InfoDialog.transform.Find("Levels/Content/Level1"), "ScoreBonusValue"));
        Assert.Equal("250", Label(InfoDialog.transform.Find("Levels/Content/Level2"), "XPBonusValue"));
        Assert.Equal("50", Label(InfoDialog.transform.Find("Levels/Content/Level6"), "XPBonusValue"));

        Game.Tap<CharacterSelectedInfoDisplay>(display => display.PurchaseCharacter());
        Game.Tap<CharacterSelectPage>(page => page.PutInTeam());
        Assert.Equal(CharacterDefines.Type.Tails, PlayerState.Instance.GetCharacterSlot(0));
        Assert.True(CharacterSelectPage.Instance.transform.Find("Tails/Owned").GetComponent<Image>().enabled);

        Game.Tap<CharacterSelectPage>(page => page.UpgradeAbilityLevel());
        Assert.Equal(1, PlayerState.Instance.GetCharacterState(CharacterDefines.Type.Tails).UpgradableLevel);
        Assert.Equal(250, PlayerState.Instance.XP);
        Assert.Equal(0, PlayerState.Instance.Rings);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void ACharacterShortOfFundsStaysLockedAndALockedOneNeitherJoinsNorUpgrades()
    {
        OpenFromLanding(MenuPageIdentifier.characterselect);
        Give(5000, 0);
        Tap<CharacterSelectButton>("Knuckles", entry => entry.Select());
        Game.Tap<CharacterSelectedInfoDisplay>(display => display.PurchaseCharacter());
        Assert.False(CharacterUnLocks.Instance.GetIsUnlocked(CharacterDefines.Type.Knuckles));
        Assert.Equal(5, PlayerState.Instance.RedStarRings);

        Game.Tap<CharacterSelectPage>(page => page.PutInTeam());
        Game.Tap<CharacterSelectPage>(page => page.UpgradeAbilityLevel());
        Assert.Equal(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None },
            Enumerable.Range(0, 3).Select(slot => PlayerState.Instance.GetCharacterSlot(slot)));
        Assert.Equal(0, PlayerState.Instance.GetCharacterState(CharacterDefines.Type.Knuckles).UpgradableLevel);
        Assert.Equal(5000, PlayerState.Instance.Rings);
    }
}
