using System;
using System.Reflection;
using SonicDash;
using SonicDash.AgeLimit;
using SonicDash.Constants;
using SonicDash.FTUE;
using SonicDash.Inventory;
using SonicDash.Missions;
using SonicDash.Progress;
using SonicDash.Sprites;
using SonicDash.UI;
using SonicDash.UI.Content;
using SonicDash.Utils;
using SonicDash.Vip;
using SocialSignIn;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// Area C: the saved player, settings, tickets, VIP, rewards, characters, sprites, missions, XP and the store.
public class StateTests
{
    private class Listener
    {
        public int Created;
        public int Loaded;
        public int Migrated;

        private void Event_PlayerStateCreated(PlayerStateWriter writer)
        {
            Created++;
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            Loaded++;
        }

        private void Event_PlayerStateMigrated(PlayerStateWriter writer, PlayerState old, int version)
        {
            Migrated++;
        }
    }

    private static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    private static float Mixer(string parameter)
    {
        float value;
        Field<AudioMixer>(GlobalSettings.Instance, "m_masterMixer").GetFloat(parameter, out value);
        return value;
    }

    private static void Edit(Action<PlayerState.EditablePlayerState> edit)
    {
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            edit(writer.PlayerState);
        }
    }

    private static void OpenMenu(MenuPageIdentifier page)
    {
        MenuSystem.Instance.MoveToPage(page);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
    }

    // Boots once the page systems have finished what they were showing (a restart keeps their
    // static state, and one stuck in a transition would never show the first page).
    private static void Boot(string folder = null)
    {
        for (int i = 0; i < 300 && !(Settled(MenuSystem.Instance) && Settled(DialogSystem.Instance)); i++)
        {
            Game.Frames(1);
        }
        if (folder == null)
        {
            Game.Boot();
        }
        else
        {
            Game.Boot(folder);
        }
    }

    private static bool Settled<T>(PageStackSystem<T> pages) where T : GuiPage
    {
        return pages.CurrentState == PageStackSystem<T>.State.Open || pages.CurrentState == PageStackSystem<T>.State.Closed;
    }

    private static void Restart()
    {
        Boot(Game.SaveFolder);
    }

    [Fact]
    public void PlayerAndVolumesAreKeptAcrossARestart()
    {
        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("PlayerStateCreated", listener);
        HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", listener);
        Boot();
        Assert.Equal(1, listener.Created);
        Assert.Equal(1.0f, PlayerState.Instance.MusicVolume);

        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.settings && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<GlobalSettingsHelper>(h => h.ChangeMusicVolume(0.5f));
        Game.Tap<GlobalSettingsHelper>(h => h.ChangeSfxVolume(0.25f));
        Assert.Equal(-40.0f, Mixer("musicVolume"));
        Assert.Equal(-60.0f, Mixer("sfxVolume"));
        Edit(state => state.AddRings(300));
        Restart();
        HLEventDispatch.UnregisterAllInterests(listener);

        Assert.Equal(1, listener.Created);
        Assert.Equal(2, listener.Loaded);
        Assert.Equal(0.5f, GlobalSettings.Instance.MusicVolume);
        Assert.Equal(-40.0f, Mixer("musicVolume"));
        Assert.Equal(-60.0f, Mixer("sfxVolume"));
        Assert.Equal(300, PlayerState.Instance.Rings);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void OlderProfileIsMigratedOnLoad()
    {
        Boot();
        Edit(state =>
        {
            state.SetProfileAPIVersion(5);
            state.SetFTUEMission(2);
        });
        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("PlayerStateMigrated", listener);
        Restart();
        HLEventDispatch.UnregisterAllInterests(listener);

        Assert.Equal(1, listener.Migrated);
        Assert.Equal(PlayerState.CurrentProfileAPIVersion, PlayerState.Instance.ProfileAPIVersion);
        Assert.True(FTUEManager.Instance.IsPhaseComplete(FTUEManager.Phase.FTUE_Character_Purchase));
    }

    [Fact]
    public void MutedAudioComesBackWithMusicFadingInOverASecond()
    {
        Boot();
        GlobalSettings.Instance.ChangeMusicVolume(0.5f);
        GlobalSettings.Instance.TemporarilyMuteAudio();
        Assert.Equal(-80.0f, Mixer("musicVolume"));
        Assert.Equal(-80.0f, Mixer("sfxVolume"));
        Assert.Equal(0.5f, PlayerState.Instance.MusicVolume);

        GlobalSettings.Instance.RestoreMutedAudio();
        Assert.Equal(0.0f, Mixer("sfxVolume"));
        Game.Frames(15);
        Assert.InRange(Mixer("musicVolume"), -79.0f, -41.0f);
        Game.Frames(20);
        Assert.Equal(-40.0f, Mixer("musicVolume"), 3);
    }

    [Theory]
    [InlineData(20, true)]
    [InlineData(10, false)]
    public void RecordingIsAllowedOnlyForPlayersOldEnough(int age, bool allowed)
    {
        Boot();
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(age);
        Assert.Equal(allowed, GlobalSettings.Instance.KamcordEnabled);
        Restart();
        Assert.Equal(allowed, GlobalSettings.Instance.KamcordEnabled);
    }
}
