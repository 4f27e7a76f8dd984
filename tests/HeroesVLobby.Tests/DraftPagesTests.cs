/*
 * Tests the draft page view models against hand-built GameState values. Each test sets the static
 * local-player Id, calls Update and checks the ticked slots, the enabled controls and what the Get
 * methods return. Player 1 is always the first slot and player 2 the second, so the chosen Id
 * decides which side counts as local.
 */
using DraftModels;
using Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.GameWindow.DraftPages.Bargaining;
using HeroesVLobby.GameWindow.DraftPages.DraftVote;
using HeroesVLobby.GameWindow.DraftPages.PickBan;
using HeroesVLobby.GameWindow.DraftPages.PreBargaining;
using HeroesVLobby.GameWindow.DraftPages.StrikingOut;
using HeroesVLobby.Managers;
using Xunit;

namespace HeroesVLobby.Tests;

/// <summary>
/// The draft pages read the static ConnectionInformation.Id, so these tests share one collection.
/// </summary>
[Collection("ConnectionInformation")]
public class DraftPagesTests
{
    private static GameState TwoPlayers() => new()
    {
        FirstUser = new UserModel { UserId = 1, UserName = "first", IsFirstUser = true },
        SecondUser = new UserModel { UserId = 2, UserName = "second" },
    };

    [Fact]
    public void DraftVote_LocksOnOwnVoteAndOpensOnUserInput()
    {
        // Id 2 makes the local player SecondUser, so the page must show its own PickBan vote
        // rather than the first player's Bargaining, and lock once that vote exists.
        ConnectionInformation.Id = 2;
        var model = new DraftVoteModel();
        var state = TwoPlayers();
        state.FirstUserDraftType = DraftType.Bargaining;
        state.SecondUserDraftType = DraftType.PickBan;

        model.Update(state);

        Assert.True(model.IsPickBan.Value);
        Assert.False(model.IsBargaining.Value);
        Assert.False(model.IsEnabled.Value);

        // UserInput counts as no vote yet, so the same model reopens on the next Update.
        state.SecondUserDraftType = DraftType.UserInput;
        model.Update(state);

        Assert.True(model.IsEnabled.Value);
    }

    [Fact]
    public void DraftVote_GetDraftTypeTakesTheFirstFlagInOrder()
    {
        var model = new DraftVoteModel();
        // No flags are set here, yet FullRandom comes back, so IsFullRandom is expected to start
        // true; that is why it is cleared later, before StrikingOut can win.
        Assert.Equal(DraftType.FullRandom, model.GetDraftType());

        model.IsStrikingOut.Value = true;
        model.IsPickBan.Value = true;
        // With PickBan, StrikingOut and the default FullRandom set, PickBan wins; Bargaining then
        // beats PickBan, which fixes the order checked as Bargaining, then PickBan, then the rest.
        Assert.Equal(DraftType.PickBan, model.GetDraftType());

        model.IsBargaining.Value = true;
        Assert.Equal(DraftType.Bargaining, model.GetDraftType());

        model.IsBargaining.Value = model.IsPickBan.Value = model.IsFullRandom.Value = false;
        Assert.Equal(DraftType.StrikingOut, model.GetDraftType());

        model.IsStrikingOut.Value = false;
        Assert.Equal(DraftType.UserInput, model.GetDraftType());
    }

    /// <summary>
    /// A non-null activeUserId marks the ban phase with that player to move, and null marks the
    /// pick phase. The first user owns Haven and Inferno, the second Academy and Dungeon.
    /// </summary>
    private static GameState PickBanState(long? activeUserId)
    {
        var state = TwoPlayers();
        state.PickBanModel = new PickBanModel
        {
            FirstUserFirstCastle = CastleType.Haven,
            FirstUserSecondCastle = CastleType.Inferno,
            SecondUserFirstCastle = CastleType.Academy,
            SecondUserSecondCastle = CastleType.Dungeon,
            FirstUserBans = { CastleType.Fortress },
            SecondUserBans = { CastleType.Preserve, CastleType.Stronghold },
            ActiveUserId = activeUserId,
        };
        return state;
    }

    [Fact]
    public void PickBan_BanPhaseWithLocalPlayerActiveEnablesTheOpponentsSide()
    {
        ConnectionInformation.Id = 1;
        var model = new PickBanViewModel();

        model.Update(PickBanState(1));

        // The local player 1 is banning, so only the opponent's castles can be chosen. The ban
        // slots follow list positions: FirstUserBans[0] is Fortress and SecondUserBans[1] is
        // Stronghold.
        Assert.False(model.IsFirstUserCastlesEnabled.Value);
        Assert.True(model.IsSecondUserCastlesEnabled.Value);
        Assert.True(model.IsBanButtonEnabled.Value);
        Assert.False(model.IsPickButtonEnabled.Value);
        Assert.Equal(CastleType.Fortress, model.FirstUserFirstBan.Value);
        Assert.Equal(CastleType.Stronghold, model.SecondUserSecondBan.Value);
        Assert.Equal(CastleType.Dungeon, model.SecondUserSecondCastle.Value);
    }

    [Fact]
    public void PickBan_BanPhaseWithOpponentActiveDisablesEverything()
    {
        ConnectionInformation.Id = 1;
        var model = new PickBanViewModel();
        // The flags start true so that the test proves Update turns them off, not merely that they
        // default to false.
        model.IsBanButtonEnabled.Value = model.IsFirstUserCastlesEnabled.Value = model.IsSecondUserCastlesEnabled.Value = true;

        model.Update(PickBanState(2));

        Assert.False(model.IsFirstUserCastlesEnabled.Value);
        Assert.False(model.IsSecondUserCastlesEnabled.Value);
        Assert.False(model.IsBanButtonEnabled.Value);
        Assert.False(model.IsPickButtonEnabled.Value);
    }

    [Fact]
    public void PickBan_PickPhaseEnablesOwnSideAndPickButton()
    {
        ConnectionInformation.Id = 2;
        var model = new PickBanViewModel();

        // In the pick phase player 2 picks from its own castles, so only the second side and the
        // pick button open.
        model.Update(PickBanState(null));

        Assert.False(model.IsFirstUserCastlesEnabled.Value);
        Assert.True(model.IsSecondUserCastlesEnabled.Value);
        Assert.False(model.IsBanButtonEnabled.Value);
        Assert.True(model.IsPickButtonEnabled.Value);
    }

    [Fact]
    public void PickBan_GetCastleTypeTakesTheFirstSelectedSlotAndResetClearsIt()
    {
        ConnectionInformation.Id = 1;
        var model = new PickBanViewModel();
        model.Update(PickBanState(1));
        model.IsSecondUserFirstCastleSelected.Value = true;
        model.IsFirstUserSecondCastleSelected.Value = true;

        // The second user's first slot (Academy) and the first user's second slot (Inferno) are
        // both ticked; Inferno wins, so the first user's slots are checked before the second
        // user's.
        Assert.Equal(CastleType.Inferno, model.GetCastleType());

        model.ResetSelection();

        Assert.Null(model.GetCastleType());
    }

    /// <summary>
    /// Player 2 is to move, with bets of 300 and 500; secondUserChoice is what player 2 picked
    /// between Haven and Inferno.
    /// </summary>
    private static GameState BargainingState(CastleType secondUserChoice)
    {
        var state = TwoPlayers();
        state.BargainingModel = new BargainingModel
        {
            FirstCastle = CastleType.Haven,
            SecondCastle = CastleType.Inferno,
            TargetCastle = CastleType.Inferno,
            SecondUserChoice = secondUserChoice,
            FirstUserBet = 300,
            SecondUserBet = 500,
            ActiveUserId = 2,
        };
        return state;
    }

    [Fact]
    public void PreBargaining_TicksAndLocksTheRecordedChoice()
    {
        ConnectionInformation.Id = 2;
        var model = new PreBargainingModel();

        model.Update(BargainingState(CastleType.Inferno));

        // Inferno is SecondCastle, so the second option shows ticked, and the page locks because
        // the choice is already recorded.
        Assert.True(model.IsSecondSelected.Value);
        Assert.False(model.IsFirstSelected.Value);
        Assert.False(model.IsEnabled.Value);
        Assert.Equal(CastleType.Inferno, model.GetCastleType());
    }

    [Fact]
    public void PreBargaining_StaysOpenWhileTheChoiceIsRandom()
    {
        ConnectionInformation.Id = 2;
        var model = new PreBargainingModel();

        model.Update(BargainingState(CastleType.Random));

        // Random counts as no choice yet, so the page stays open and no castle is returned.
        Assert.True(model.IsEnabled.Value);
        Assert.Null(model.GetCastleType());
    }

    [Fact]
    public void Bargaining_UpdateSetsTheMinimumBidAndEnablesOnlyTheActiveUser()
    {
        ConnectionInformation.Id = 2;
        var model = new BargainingViewModel();

        model.Update(BargainingState(CastleType.Random));

        // With bets of 300 and 500, the smallest bid allowed is 600, which also seeds the text
        // field; the Validate theory uses the same lower bound.
        Assert.Equal("600", model.TextField);
        Assert.True(model.IsEnabled.Value);
        Assert.True(model.IsSecondEnabled.Value);
        Assert.False(model.IsFirstEnabled.Value);
        Assert.Equal("first : 300", model.FirstUserBet.Value);

        // The same model is updated again after the static Id changes, so Update must recompute
        // enabling from that Id each time, and player 1 is not the active user.
        ConnectionInformation.Id = 1;
        model.Update(BargainingState(CastleType.Random));

        Assert.False(model.IsEnabled.Value);
    }

    [Theory]
    [InlineData("abc", false)]
    [InlineData("599", false)]
    [InlineData("10001", false)]
    [InlineData("600", true)]
    [InlineData("10000", true)]
    public void Bargaining_ValidateAcceptsBidsFromTheMinimumTo10000(string bid, bool valid)
    {
        ConnectionInformation.Id = 2;
        var model = new BargainingViewModel();
        model.Update(BargainingState(CastleType.Random));

        model.TextField = bid;

        // A null from Validate means the bid is accepted: the range is 600 to 10000 inclusive, and
        // non-numbers fail.
        Assert.Equal(valid, model.Validate() == null);
    }

    [Fact]
    public void StrikingOut_UpdateFillsFivePairsAndGetBanIdTakesTheFirstTicked()
    {
        ConnectionInformation.Id = 1;
        var state = TwoPlayers();
        state.StrikeoutModel = new StrikeoutModel { ActiveUserId = 1 };
        for (var number = 11; number <= 15; number++)
        {
            state.StrikeoutModel.Pairs.Add(new CastlePair { Number = number, FirstCastle = CastleType.Haven, SecondCastle = CastleType.Academy });
        }
        var model = new StrikingOutModel();

        model.Update(state);

        Assert.Equal(new long[] { 11, 12, 13, 14, 15 },
            new[] { model.FirstPair, model.SecondPair, model.ThirdPair, model.FourthPair, model.FifthPair }.Select(e => e.Value.Number));
        Assert.Equal("second", model.SecondUserName.Value);
        Assert.True(model.IsEnabled.Value);
        Assert.Null(model.GetBanId());

        model.IsFifthPair.Value = true;
        model.IsThirdPair.Value = true;

        // The fifth pair is ticked before the third, yet pair 13 (the third) is returned, so the
        // slots are scanned in order rather than by when they were ticked.
        Assert.Equal(13, model.GetBanId());
    }

    [Fact]
    public void GetUserModel_FindsEitherSlotAndThrowsForAStranger()
    {
        var state = TwoPlayers();

        ConnectionInformation.Id = 1;
        Assert.Same(state.FirstUser, state.GetUserModel());

        ConnectionInformation.Id = 2;
        Assert.Same(state.SecondUser, state.GetUserModel());

        ConnectionInformation.Id = 3;
        // Assert.Throws matches the exact type, so a stranger's id must raise plain Exception, not
        // a subclass.
        Assert.Throws<Exception>(() => state.GetUserModel());
    }
}
