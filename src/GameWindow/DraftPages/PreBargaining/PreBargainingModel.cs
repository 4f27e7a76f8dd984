/*
 * Shows the two candidate castles of the pre-bargaining step and lets the local user mark one as
 * preferred. Update copies both castles and this user's recorded choice from the server's
 * bargaining model, and GetCastleType turns the checked flag back into a castle for the store's
 * accept command.
 */
using Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.Managers;
using HeroesVLobby.Wrappers;
using DraftModels;

namespace HeroesVLobby.GameWindow.DraftPages.PreBargaining;

public class PreBargainingModel : IGameWindowUpdater
{
    public Prop<CastleType> FirstCastle { get; set; }

    public Prop<CastleType> SecondCastle { get; set; }

    public Prop<bool> IsEnabled { get; set; }

    public Prop<bool> IsFirstSelected { get; set; }

    public Prop<bool> IsSecondSelected { get; set; }

    public RelayCommand AcceptCommand { get; set; }

    public PreBargainingModel()
    {
        FirstCastle = new Prop<CastleType>();
        SecondCastle = new Prop<CastleType>();
        IsEnabled = new Prop<bool> { Value = true};
        IsFirstSelected = new Prop<bool>();
        IsSecondSelected = new Prop<bool>();
    }

    /// <summary>
    /// The first flag is checked before the second, so if both are set the first castle wins; null
    /// means nothing is checked, which also keeps the accept command unavailable.
    /// </summary>
    public CastleType? GetCastleType()
    {
        if (IsFirstSelected.Value)
        {
            return FirstCastle.Value;
        }

        if (IsSecondSelected.Value)
        {
            return SecondCastle.Value;
        }

        return null;
    }
    
    public void Update(GameState gameState)
    {
        var bargainingModel = gameState.BargainingModel;
        FirstCastle.Value = bargainingModel.FirstCastle;
        SecondCastle.Value = bargainingModel.SecondCastle;
        var selection = gameState.GetUserModel().IsFirstUser
            ? bargainingModel.FirstUserChoice : bargainingModel.SecondUserChoice;
        // Input stays open only while this user's recorded choice equals CastleType.Random; a
        // stored real castle raises the matching flag below instead.
        IsEnabled.Value = selection == CastleType.Random;
        if (FirstCastle.Value == selection)
        {
            IsFirstSelected.Value = true;
        }
        else if (SecondCastle.Value == selection)
        {
            IsSecondSelected.Value = true;
        }
    }
}
