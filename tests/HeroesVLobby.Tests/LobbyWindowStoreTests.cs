/*
 * Tests LobbyWindowStore directly, with no server: the online list, the edition and map selectors
 * with the find-game command, and the chat room switch. The selector tests set a value and then
 * run GameVersionChangedCommand, the step that refreshes the map list.
 */
using Enums;
using HeroesVLobby.Helpers;
using HeroesVLobby.LobbyWindow;
using LobbyServiceContracts;
using Xunit;

namespace HeroesVLobby.Tests;

public class LobbyWindowStoreTests
{
    [Fact]
    public void OnlineUsers_AddIgnoresRepeatedIdUpdatesStatusInPlaceAndRemoves()
    {
        var store = new LobbyWindowStore();

        store.AddConnectedUser(new OnlineUserModel { Id = 1, UserName = "alice", Status = "В лобби" });
        // A second add with Id 1 is ignored whatever its name and status, so alice keeps her
        // entry.
        store.AddConnectedUser(new OnlineUserModel { Id = 1, UserName = "other", Status = "В игре" });
        store.AddConnectedUser(new OnlineUserModel { Id = 2, UserName = "bob" });
        var alice = Assert.Single(store.OnlineUsers, e => e.UserName == "alice");
        Assert.Equal(2, store.OnlineUsers.Count);

        // alice was fetched before this call, so her changed Status shows that the entry is
        // updated in place, not replaced.
        store.UpdateUserStatus(new UserStatus { Id = 1, Status = "Ищет игру" });
        Assert.Equal("Ищет игру", alice.Status.Value);

        store.RemoveConnectedUser(new UserInfo { Id = 1 });
        Assert.Equal("bob", Assert.Single(store.OnlineUsers).UserName);

        store.ClearUsers();
        // Re-adding Id 2 after ClearUsers succeeds, so clearing also forgets the ids already seen.
        store.AddConnectedUser(new OnlineUserModel { Id = 2, UserName = "bob" });
        Assert.Single(store.OnlineUsers);
    }

    [Fact]
    public void GameVersionChanged_FillsMapsForAnEditionWithMapsAndDisablesTheSelectorOtherwise()
    {
        var store = new LobbyWindowStore();
        store.SelectedMapVersion.Value = MapVersion.Any;

        store.SelectedGameVersion.Value = GameVersion.Russian;
        store.GameVersionChangedCommand.Execute(null);

        Assert.True(store.IsMapSelectorEnabled.Value);
        Assert.Equal(GameVersion.Russian.GetMaps(), store.MapVersions);
        // Russian has maps, so the selector opens with that list, and the earlier Any choice is
        // cleared.
        Assert.Null(store.SelectedMapVersion.Value);

        store.SelectedGameVersion.Value = GameVersion.Rta;
        store.GameVersionChangedCommand.Execute(null);

        Assert.False(store.IsMapSelectorEnabled.Value);
        Assert.Empty(store.MapVersions);
    }

    [Fact]
    public void FindGame_NeedsAnEditionAndAMapWhenTheEditionHasMaps()
    {
        var store = new LobbyWindowStore();
        Assert.False(store.FindGameCommand.CanExecute(null));

        store.SelectedGameVersion.Value = GameVersion.Rta;
        store.GameVersionChangedCommand.Execute(null);
        // Rta has no maps, so an edition alone is enough; TE has maps and needs one chosen.
        Assert.True(store.FindGameCommand.CanExecute(null));

        store.SelectedGameVersion.Value = GameVersion.TE;
        store.GameVersionChangedCommand.Execute(null);
        Assert.False(store.FindGameCommand.CanExecute(null));

        store.SelectedMapVersion.Value = MapVersion.RandomMap;
        Assert.True(store.FindGameCommand.CanExecute(null));
    }

    [Fact]
    public void RoomCommand_SwitchesTheShownChatAndTheRoomMessagesGoTo()
    {
        var store = new LobbyWindowStore();

        store.RtaChat.Execute(null);
        Assert.Same(store.RtaChatItems, store.ChatItems.Value);
        // The shown chat becomes the Rta collection itself, and new messages then go to the Rta
        // tab; the general room maps to GameVersion.None.
        Assert.Equal(GameVersion.Rta, store.CurrentChatTab);

        store.GeneralChat.Execute(null);
        Assert.Same(store.GeneralChatItems, store.ChatItems.Value);
        Assert.Equal(GameVersion.None, store.CurrentChatTab);
    }
}
