/*
 * Cloud save (the conflict dialog, a reinstall that finds the account's save), the friends dialogs
 * reached from the leaderboards page and a friend's row, and the prompt when short of funds.
 */
using System.IO;
using System.Linq;
using Lorsalio.Localisation;
using SonicDash;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class CloudFriendsFundsTests
{
    /// <summary>
    /// Shorthand for the server dispatch singleton, whose sync state the waits below read.
    /// </summary>
    private static ServerDispatch Dispatch
    {
        get { return MonoSingleton<ServerDispatch>.Instance; }
    }

    /// <summary>
    /// Each change goes through a PlayerStateWriter labelled "Test".
    /// </summary>
    private static void Edit(System.Action<PlayerState.EditablePlayerState> edit)
    {
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            edit(writer.PlayerState);
        }
    }

    private static void WaitForSaveUploaded()
    {
        // All three must hold together: the server record exists with a version above zero,
        // nothing is pending locally, and the dispatch is idle, so the server then holds the
        // latest save.
        Until(() => Me != null && Me.StateVersion > 0 && !MonoSingleton<PlayerStateManager>.Instance.HasTransactionsPending
            && Dispatch.GetSynchState() == ServerDispatch.SynchState.Idle, 600);
    }

    // Taps a handler on the active component of that type on the object of that name, as the host's tap does.
    private static void TapOn<T>(string objectName, System.Action<T> handler) where T : MonoBehaviour
    {
        // First throws when no component has that name; one frame is run after the handler.
        handler(Object.FindObjectsOfType<T>().First(component => component.name == objectName));
        Frames(1);
    }

    private static void WaitForDialog(DialogPageIdentifier dialog)
    {
        // Waits for the dialog to be open, not just current, so its labels and buttons are in
        // place.
        Until(() => DialogSystem.Instance.CurrentPageID == (int)dialog && DialogSystem.Instance.CurrentState == DialogSystem.State.Open, 600);
    }

    private static string Label(string name)
    {
        // Reads a text that is a direct child of the current dialog page, found by its path.
        return DialogSystem.Instance.CurrentPage.transform.Find(name).GetComponent<Text>().text;
    }

    private static string Localised(LanguageStringIdentifier id)
    {
        // Comparing against the localised text keeps the tests independent of the wording.
        return HLLanguage.Strings.GetString(id);
    }

    // From the start to the leaderboards page by the landing page's button, online, its list filled in.
    private static void BootToLeaderboards()
    {
        Boot();
        Tap<OpenMenuPage>(button => button.OpenPage());
        Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        TapOn<OpenMenuPage>("leaderboards", button => button.OpenPage());
        Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.leaderboards && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        // Waits for at least one score entry, so the page's list has been filled from the server.
        Until(() => MonoSingleton<LeaderboardController>.Instance.ScoreLeaderboard.GetNumEntries() > 0, 300);
    }

    private static void TypeAndTap<T>(DialogPageIdentifier dialog, string button, string field, string text, System.Action<T> handler) where T : MonoBehaviour
    {
        // Opens the dialog with the button of that name and waits for it before typing.
        TapOn<OpenDialogPage>(button, open => open.OpenPage());
        WaitForDialog(dialog);
        // Setting the field's text stands in for typing; the dialog's handler then reads it.
        TapOn<InputField>(field, input => input.text = text);
        Tap(handler);
    }

    [Fact]
    public void ReinstallTakesTheAccountsSaveAndSaysSo()
    {
        Boot();
        Until(ServerDispatch.IsServerOnline, 300);
        // 300 rings are added and uploaded, so the server's copy holds them before the client's
        // files go.
        Edit(state => state.AddRings(300));
        WaitForSaveUploaded();

        // The client's files go; the account stays on the server.
        foreach (string file in Directory.GetFiles(SaveFolder).Where(file => Path.GetFileName(file) != "server.json"))
        {
            File.Delete(file);
        }
        // Boots again on the same folder, now holding only the server's file.
        Boot(SaveFolder);
        WaitForDialog(DialogPageIdentifier.account_found);
        // The 300 rings come back from the account's save on the server.
        Assert.Equal(300, PlayerState.Instance.Rings);
        Assert.False(ExceptionLogged());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CloudConflictDialogKeepsTheCloudsSaveOrThisDevices(bool keepCloud)
    {
        Boot();
        Until(ServerDispatch.IsServerOnline, 300);
        Edit(state => state.AddRings(100));
        WaitForSaveUploaded();
        OnServer(() =>
        {
            Me.State["rings"] = "999";
            // Raising the server's version by 5 puts the cloud save ahead of the device's, so the
            // next local change conflicts.
            Me.StateVersion += 5;
        });
        // The device now has 101 rings (100 + 1) against the cloud's 999.
        Edit(state => state.AddRings(1));
        WaitForDialog(DialogPageIdentifier.cloud_conflict);
        Assert.Equal(Localised(LanguageStringIdentifier.LABEL_CLOUD_CONFLICT_TITLE), Label("Title"));

        if (keepCloud)
        {
            Tap<CloudConflictDialog>(dialog => dialog.KeepCloud());
        }
        else
        {
            Tap<CloudConflictDialog>(dialog => dialog.KeepDevice());
        }
        WaitForSaveUploaded();
        // Keeping the cloud gives 999; keeping the device gives 100 + 1 = 101. Either way the
        // chosen value must reach the server and the player.
        int rings = keepCloud ? 999 : 101;
        Until(() => OnServer(() => (string)Me.State["rings"]) == rings.ToString(), 600);
        Assert.Equal(rings, PlayerState.Instance.Rings);
        Assert.False(DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.cloud_conflict));
    }

    [Fact]
    public void FriendCodeAddsAFriendWhoseRowRemovesThem()
    {
        BootToLeaderboards();
        // Adds a second player on the server whose friend code "BEA" the dialog can find.
        OnServer(() => Server.Players.Add(new ServerPlayer { PlayerId = 5001, DeviceId = "device5001", Name = "Bea", FriendCode = "BEA" }));
        TypeAndTap<PlayerCodeDialog>(DialogPageIdentifier.player_code, "addfriend", "code", "BEA", dialog => dialog.AddFriend());
        // The bound is longer here, leaving time for the server's answer.
        Until(() => Label("Result") == Localised(LanguageStringIdentifier.LABEL_FRIEND_SUCCESS), 900);
        Tap<PlayerCodeDialog>(dialog => dialog.Close());

        LeaderboardUIController list = LeaderboardsMenu.Instance.m_leaderboardUIController;
        Until(() => list.GetComponentsInChildren<LeaderboardUIEntry>().Any(row => row.UserName == "Bea"), 300);
        // Opens the friend's info dialog from their row in the leaderboard list.
        list.GetComponentsInChildren<LeaderboardUIEntry>().First(row => row.UserName == "Bea").ShowFriendInfo();
        WaitForDialog(DialogPageIdentifier.friend_info);
        Assert.Equal("Bea", Label("Name"));
        Tap<FriendInfoDialog>(dialog => dialog.RemoveFriend());
        Until(() => Label("Result") == Localised(LanguageStringIdentifier.LABEL_FRIEND_REMOVED), 300);
        // The removal reaches the server: the player's custom friends list there is empty.
        Assert.Empty(OnServer(() => Me.CustomFriends.ToList()));
        // The row goes from the list once the removal is seen.
        Until(() => !list.GetComponentsInChildren<LeaderboardUIEntry>().Any(row => row.UserName == "Bea"), 300);
        Assert.False(ExceptionLogged());
    }

    [Fact]
    public void ChangeNameSetsTheNameTheServerAccepts()
    {
        BootToLeaderboards();
        TypeAndTap<ChangeNameDialog>(DialogPageIdentifier.change_name, "changename", "name", "Runner", dialog => dialog.ChangeName());
        Until(() => Label("Result") == Localised(LanguageStringIdentifier.ACTION_NAME_SET), 300);
        // The new name is held both on the client and in the server's record.
        Assert.Equal("Runner", ServerDispatch.CustomName);
        Assert.Equal("Runner", OnServer(() => Me.Name));
    }

    [Fact]
    public void UnknownFriendCodeAndEmptyNameAreRefused()
    {
        BootToLeaderboards();
        TypeAndTap<PlayerCodeDialog>(DialogPageIdentifier.player_code, "addfriend", "code", "NOBODY", dialog => dialog.AddFriend());
        Until(() => Label("Result") == Localised(LanguageStringIdentifier.LABEL_FRIEND_NOT_FOUND), 900);
        // An unknown code leaves the server's friends list empty.
        Assert.Empty(OnServer(() => Me.CustomFriends.ToList()));
        Tap<PlayerCodeDialog>(dialog => dialog.Close());
        Until(() => DialogSystem.Instance.Empty, 300);

        TypeAndTap<ChangeNameDialog>(DialogPageIdentifier.change_name, "changename", "name", "", dialog => dialog.ChangeName());
        Until(() => Label("Result") == Localised(LanguageStringIdentifier.LABEL_NAME_REJECTED), 300);
        // An empty name is refused: the client keeps "-" and the server's record has no name.
        Assert.Equal("-", ServerDispatch.CustomName);
        Assert.Null(OnServer(() => Me.Name));
    }

    [Fact]
    public void ShortOfRedStarRingsATicketRefillOpensTheShortfall()
    {
        Boot();
        Tap<OpenMenuPage>(button => button.OpenPage());
        Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Tap<MenuHud>(hud => hud.BuyTickets());
        WaitForDialog(DialogPageIdentifier.tickets);
        int tickets = PlayerState.Instance.Tickets;
        // A refill costs more red star rings than the 5 a new player holds.
        Tap<TicketsDialog>(dialog => dialog.RefillTickets());

        WaitForDialog(DialogPageIdentifier.currency_shortfall);
        DialogGeneralInformation shortfall = (DialogGeneralInformation)DialogSystem.Instance.CurrentPage;
        Assert.Equal(Localised(LanguageStringIdentifier.LABEL_NOT_ENOUGH_RED_STAR_RINGS), shortfall.Title);
        // Neither the red star rings nor the tickets change when the refill is refused.
        Assert.Equal(5, PlayerState.Instance.RedStarRings);
        Assert.Equal(tickets, PlayerState.Instance.Tickets);
        // The dialog's positive button closes it, leaving no dialog open.
        Tap<DialogGeneralInformation>(dialog => dialog.PositiveButton());
        Until(() => DialogSystem.Instance.Empty, 300);
    }
}
