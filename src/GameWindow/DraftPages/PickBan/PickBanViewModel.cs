/*
 * View model for the pick-and-ban page, where each of two users has two castles and up to three
 * bans. Update copies the server's PickBanModel into bound Prop values, then sets the prompts and
 * enabled controls. While ActiveUserId is set, it is a ban turn: only the active user may act, and
 * only on the opponent's castles. When ActiveUserId is null, it is a pick turn: the local user
 * picks from their own side. The view toggles four selection flags, GetCastleType reads the chosen
 * castle, and ResetSelection clears the flags.
 */
using DraftModels;
using Enums;
using HeroesVLobby.Managers;
using HeroesVLobby.Wrappers;
using System.Collections.Generic;

namespace HeroesVLobby.GameWindow.DraftPages.PickBan
{
    public class PickBanViewModel : IGameWindowUpdater
    {
        /// <summary>
        /// The three ban Props of each side in slot order, so Update can copy the server's ban
        /// lists by index.
        /// </summary>
        private readonly List<Prop<CastleType>> firstUserBans;

        private readonly List<Prop<CastleType>> secondUserBans;

        #region FirstUserProps

        public Prop<CastleType> FirstUserFirstCastle { get; set; }

        public Prop<CastleType> FirstUserSecondCastle { get; set; }

        public Prop<CastleType> FirstUserFirstBan { get; set; }

        public Prop<CastleType> FirstUserSecondBan { get; set; }

        public Prop<CastleType> FirstUserThirdBan { get; set; }

        #endregion

        #region SecondUserProps

        public Prop<CastleType> SecondUserFirstCastle { get; set; }

        public Prop<CastleType> SecondUserSecondCastle { get; set; }

        public Prop<CastleType> SecondUserFirstBan { get; set; }

        public Prop<CastleType> SecondUserSecondBan { get; set; }

        public Prop<CastleType> SecondUserThirdBan { get; set; }

        #endregion
        
        /// <summary>
        /// Says which side's castle controls accept input. Update sets exactly one side true,
        /// except while the opponent is banning, when both sides are false.
        /// </summary>
        public Prop<bool> IsFirstUserCastlesEnabled { get; set; }

        public Prop<bool> IsSecondUserCastlesEnabled { get; set; }

        /// <summary>
        /// Selection flags set by the view; GetCastleType reads them and ResetSelection clears
        /// them.
        /// </summary>
        public Prop<bool> IsFirstUserFirstCastleSelected { get; set; }
        
        public Prop<bool> IsFirstUserSecondCastleSelected { get; set; }
        
        public Prop<bool> IsSecondUserFirstCastleSelected { get; set; }
        
        public Prop<bool> IsSecondUserSecondCastleSelected { get; set; }

        public Prop<string> FirstUserName { get; set; }
        
        public Prop<string> SecondUserName { get; set; }

        public Prop<string> FirstMessage { get; set; }

        public Prop<string> SecondMessage { get; set; }

        public Prop<bool> IsBanButtonEnabled { get; set; }

        public Prop<bool> IsPickButtonEnabled { get; set; }

        public RelayCommand BanCommand { get; set; }

        public RelayCommand SkipCommand { get; set; }

        public RelayCommand PickCommand { get; set; }

        public PickBanViewModel()
        {
            FirstUserFirstCastle = new Prop<CastleType>();
            FirstUserSecondCastle = new Prop<CastleType>();
            FirstUserFirstBan = new Prop<CastleType>();
            FirstUserSecondBan = new Prop<CastleType>();
            FirstUserThirdBan = new Prop<CastleType>();
            // The list holds the same Prop instances as the public ban properties, so a write
            // through the list updates the bound values.
            firstUserBans = new() {FirstUserFirstBan, FirstUserSecondBan, FirstUserThirdBan };
            
            SecondUserFirstCastle = new Prop<CastleType>();
            SecondUserSecondCastle = new Prop<CastleType>();
            SecondUserFirstBan = new Prop<CastleType>();
            SecondUserSecondBan = new Prop<CastleType>();
            SecondUserThirdBan = new Prop<CastleType>();
            secondUserBans = new() { SecondUserFirstBan, SecondUserSecondBan, SecondUserThirdBan };
            
            IsFirstUserCastlesEnabled = new Prop<bool>();
            IsSecondUserCastlesEnabled = new Prop<bool>();
            IsFirstUserFirstCastleSelected = new Prop<bool>();
            IsFirstUserSecondCastleSelected = new Prop<bool>();
            IsSecondUserFirstCastleSelected = new Prop<bool>();
            IsSecondUserSecondCastleSelected = new Prop<bool>();
            FirstUserName = new Prop<string>();
            SecondUserName = new Prop<string>();
            FirstMessage = new Prop<string>();
            SecondMessage = new Prop<string>();
            IsBanButtonEnabled = new Prop<bool>();
            IsPickButtonEnabled = new Prop<bool>();
        }

        /// <summary>
        /// Returns the castle behind the first set flag, checking the first user's castles before
        /// the second user's. Returns null when nothing is selected.
        /// </summary>
        public CastleType? GetCastleType()
        {
            if (IsFirstUserFirstCastleSelected.Value)
                return FirstUserFirstCastle.Value;
            
            if (IsFirstUserSecondCastleSelected.Value)
                return FirstUserSecondCastle.Value;
            
            if (IsSecondUserFirstCastleSelected.Value)
                return SecondUserFirstCastle.Value;
            
            if (IsSecondUserSecondCastleSelected.Value)
                return SecondUserSecondCastle.Value;

            return null;
        }

        /// <summary>
        /// Clears all four flags, so GetCastleType returns null until the user selects again.
        /// </summary>
        public void ResetSelection()
        {
            IsFirstUserFirstCastleSelected.Value = false;
            IsFirstUserSecondCastleSelected.Value = false;
            IsSecondUserFirstCastleSelected.Value = false;
            IsSecondUserSecondCastleSelected.Value = false;
        }
        
        public void Update(GameState gameState)
        {
            // FirstUser and SecondUser are dereferenced with no null check, so Update expects both
            // users to be present.
            FirstUserName.Value = gameState.FirstUser.UserName;
            SecondUserName.Value = gameState.SecondUser.UserName;
            var model = gameState.PickBanModel;
            
            FirstUserFirstCastle.Value = model.FirstUserFirstCastle;
            FirstUserSecondCastle.Value = model.FirstUserSecondCastle;
            
            // The loop bound comes from the server list, not from the three Props. Two bans fill
            // slots one and two and leave the third as it was, while more than three throw
            // ArgumentOutOfRangeException.
            for (var index = 0; index < model.FirstUserBans.Count; index++)
                firstUserBans[index].Value = model.FirstUserBans[index];

            SecondUserFirstCastle.Value = model.SecondUserFirstCastle;
            SecondUserSecondCastle.Value = model.SecondUserSecondCastle;

            for (var index = 0; index < model.SecondUserBans.Count; index++)
                secondUserBans[index].Value = model.SecondUserBans[index];

            // A non-null ActiveUserId marks a ban turn; null marks a pick turn.
            if (model.ActiveUserId != null)
            {
                // On the waiting side, the prompt reads "the opponent is choosing a castle to
                // block", and all castle and button controls are turned off.
                if (ConnectionInformation.Id != model.ActiveUserId)
                {
                    FirstMessage.Value = "Оппонент выбирает";
                    SecondMessage.Value = "замок для блокировки";
                    IsFirstUserCastlesEnabled.Value = false;
                    IsSecondUserCastlesEnabled.Value = false;
                    IsBanButtonEnabled.Value = false;
                    IsPickButtonEnabled.Value = false;
                }
                else
                {
                    FirstMessage.Value = "Выберите";
                    SecondMessage.Value = "замок для блокировки";
                    // The active user bans on the opponent's side: the first user gets only the
                    // second side enabled, and any other active user gets only the first side.
                    if (gameState.FirstUser.UserId == model.ActiveUserId)
                    {
                        IsFirstUserCastlesEnabled.Value = false;
                        IsSecondUserCastlesEnabled.Value = true;
                    }
                    else
                    {
                        IsFirstUserCastlesEnabled.Value = true;
                        IsSecondUserCastlesEnabled.Value = false;
                    }
                    
                    IsBanButtonEnabled.Value = true;
                    // Picking stays off during a ban turn; only the Ban button is enabled.
                    IsPickButtonEnabled.Value = false;
                }
            }
            else
            {
                // On a pick turn, only the Pick button is enabled, and the prompt asks the local
                // user to choose their own castle.
                IsBanButtonEnabled.Value = false;
                IsPickButtonEnabled.Value = true;
                FirstMessage.Value = "Выберите";
                SecondMessage.Value = "свой замок";
                // The side is chosen by comparing FirstUser's id with the local id. Any other id
                // is given the second side.
                if (gameState.FirstUser.UserId == ConnectionInformation.Id)
                {
                    IsFirstUserCastlesEnabled.Value = true;
                    IsSecondUserCastlesEnabled.Value = false;
                }
                else
                {
                    IsFirstUserCastlesEnabled.Value = false;
                    IsSecondUserCastlesEnabled.Value = true;
                }
            }
        }
    }
}
