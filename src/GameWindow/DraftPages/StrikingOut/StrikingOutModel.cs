/*
 * Shows the five castle pairs of the strike-out step with both player names and lets the active
 * user check one pair to ban. Update fills the pairs from the server state and enables input only
 * for the matching user. GetBanId maps the checked flag to that pair's Number for the store's
 * accept command, which calls ResetSelection before sending the ban.
 */
using HeroesVLobby.Managers;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.GameWindow.DraftPages.StrikingOut;

public class StrikingOutModel : IGameWindowUpdater
{
    public Prop<DraftModels.CastlePair> FirstPair { get; set; }

    public Prop<DraftModels.CastlePair> SecondPair { get; set; }

    public Prop<DraftModels.CastlePair> ThirdPair { get; set; }

    public Prop<DraftModels.CastlePair> FourthPair { get; set; }

    public Prop<DraftModels.CastlePair> FifthPair { get; set; }

    public Prop<string> FirstUserName { get; set; }

    public Prop<string> SecondUserName { get; set; }

    public Prop<bool> IsFirstPair { get; set; }

    public Prop<bool> IsSecondPair { get; set; }

    public Prop<bool> IsThirdPair { get; set; }

    public Prop<bool> IsFourthPair { get; set; }

    public Prop<bool> IsFifthPair { get; set; }

    public Prop<bool> IsEnabled { get; set; }

    public RelayCommand AcceptCommand { get; set; }
    
    public StrikingOutModel()
    {
        FirstPair = new Prop<DraftModels.CastlePair>();
        SecondPair = new Prop<DraftModels.CastlePair>();
        ThirdPair = new Prop<DraftModels.CastlePair>();
        FourthPair = new Prop<DraftModels.CastlePair>();
        FifthPair = new Prop<DraftModels.CastlePair>();
        FirstUserName = new Prop<string>();
        SecondUserName = new Prop<string>();
        IsEnabled = new Prop<bool>();
        IsFirstPair = new Prop<bool>();
        IsSecondPair = new Prop<bool>();
        IsThirdPair = new Prop<bool>();
        IsFourthPair = new Prop<bool>();
        IsFifthPair = new Prop<bool>();
    }
    
    public void Update(DraftModels.GameState gameState)
    {
        var model = gameState.StrikeoutModel;
        // Pairs must hold at least five entries; any beyond the fifth are not shown, and the
        // selection flags are left as they were.
        FirstPair.Value = model.Pairs[0];
        SecondPair.Value = model.Pairs[1];
        ThirdPair.Value = model.Pairs[2];
        FourthPair.Value = model.Pairs[3];
        FifthPair.Value = model.Pairs[4];
        FirstUserName.Value = gameState.FirstUser.UserName;
        SecondUserName.Value = gameState.SecondUser.UserName;
        // Compares the state's ActiveUserId with this connection's own id, so input reopens only
        // when a state names this client as the active user.
        IsEnabled.Value = model.ActiveUserId == ConnectionInformation.Id;
    }

    /// <summary>
    /// Flags are tested from first to fifth and the first one set decides; null means no pair is
    /// checked, which also disables the accept command.
    /// </summary>
    public long? GetBanId()
    {
        if (IsFirstPair.Value)
        {
            return FirstPair.Value.Number;
        }

        if (IsSecondPair.Value)
        {
            return SecondPair.Value.Number;
        }

        if (IsThirdPair.Value)
        {
            return ThirdPair.Value.Number;
        }

        if (IsFourthPair.Value)
        {
            return FourthPair.Value.Number;
        }

        if (IsFifthPair.Value)
        {
            return FifthPair.Value.Number;
        }

        return null;
    }

    /// <summary>
    /// Clears all five checks, so GetBanId returns null until the user picks again.
    /// </summary>
    public void ResetSelection()
    {
        IsFirstPair.Value = false;
        IsSecondPair.Value = false;
        IsThirdPair.Value = false;
        IsFourthPair.Value = false;
        IsFifthPair.Value = false;
    }
}
