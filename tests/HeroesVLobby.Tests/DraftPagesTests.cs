using DraftModels;
using Enums;
using HeroesVLobby.GameWindow.DraftPages.DraftVote;
using HeroesVLobby.Managers;
using Xunit;

namespace HeroesVLobby.Tests;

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
        ConnectionInformation.Id = 2;
        var model = new DraftVoteModel();
        var state = TwoPlayers();
        state.FirstUserDraftType = DraftType.Bargaining;
        state.SecondUserDraftType = DraftType.PickBan;

        model.Update(state);

        Assert.True(model.IsPickBan.Value);
        Assert.False(model.IsBargaining.Value);
        Assert.False(model.IsEnabled.Value);

        state.SecondUserDraftType = DraftType.UserInput;
        model.Update(state);

        Assert.True(model.IsEnabled.Value);
    }
}
