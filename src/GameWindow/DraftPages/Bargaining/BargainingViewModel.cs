/*
 * View model for the bargaining page, where two users place bids. Update copies the server's
 * BargainingModel into bound Prop values. It sets CurrentBet to the higher of the two bids,
 * refills the entry box with that bet plus 100, and enables input only for the active user. The
 * entry box binds to TextField. IDataErrorInfo reports Validate's message for every column, and
 * GetBet parses the raw text.
 */
using System;
using System.ComponentModel;
using DraftModels;
using Enums;
using HeroesVLobby.Managers;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.GameWindow.DraftPages.Bargaining
{
    public class BargainingViewModel : IGameWindowUpdater, INotifyPropertyChanged, IDataErrorInfo
    {
        public RelayCommand BetCommand { get; set; }

        public RelayCommand SkipCommand { get; set; }

        public Prop<CastleType> FirstCastle { get; set; }

        public Prop<CastleType> SecondCastle { get; set; }

        public Prop<bool> IsFirstEnabled { get; set; }

        public Prop<bool> IsSecondEnabled { get; set; }

        public Prop<bool> IsEnabled { get; set; }

        public Prop<long> CurrentBet { get; set; }

        public Prop<string> FirstUserBet { get; set; }

        public Prop<string> SecondUserBet { get; set; }

        public BargainingViewModel()
        {
            FirstCastle = new Prop<CastleType>();
            SecondCastle = new Prop<CastleType>();
            IsFirstEnabled = new Prop<bool>();
            IsSecondEnabled = new Prop<bool>();
            IsEnabled = new Prop<bool>();
            FirstUserBet = new Prop<string>();
            SecondUserBet = new Prop<string>();
            
            CurrentBet = new Prop<long> { Value = 0 };
            // Sets the field directly, which skips change notification. With CurrentBet at 0, the
            // box starts at "100".
            text = GetMinimumBet().ToString();
            IsEnabled.Value = true;
        }
        
        public void Update(GameState gameState)
        {
            // The ! operator only suppresses the nullable warning; a null BargainingModel still
            // throws on the next line.
            var model = gameState.BargainingModel!;
            
            FirstCastle.Value = model.FirstCastle;
            SecondCastle.Value = model.SecondCastle;
            
            // Each flag is true when the target castle equals that side's castle. If both castles
            // are the same type, both flags turn true.
            IsFirstEnabled.Value = model.TargetCastle == model.FirstCastle;
            IsSecondEnabled.Value = model.TargetCastle == model.SecondCastle;
            
            // This must run before TextField is reset, because GetMinimumBet reads CurrentBet. For
            // example, bids of 300 and 500 give a CurrentBet of 500 and a suggested bet of 600.
            CurrentBet.Value = Math.Max(model.FirstUserBet, model.SecondUserBet);

            TextField = GetMinimumBet().ToString();

            FirstUserBet.Value = $"{gameState.FirstUser.UserName} : {model.FirstUserBet}" ;
            SecondUserBet.Value = $"{gameState.SecondUser.UserName} : {model.SecondUserBet}" ;
            // Input is enabled only on the connection whose id equals ActiveUserId.
            IsEnabled.Value = ConnectionInformation.Id == model.ActiveUserId;
        }

        public long? GetBet()
        {
            // Parses the text with no range check, returning any long or null for non-numeric
            // text. Range checks are left to Validate.
            if (long.TryParse(text, out var value))
                return value;

            return null;
        }

        private long GetMinimumBet() => CurrentBet.Value + 100;

        #region Bindings

        public event PropertyChangedEventHandler PropertyChanged;

        private string text;

        public string TextField
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged(nameof(TextField));
            }
        }

        public string Error => "....";

        /// <summary>
        /// Every column gets the same validation, so any bound property shows the bet text's error.
        /// </summary>
        public string this[string columnName] => Validate();

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Validate()
        {
            if (!long.TryParse(TextField, out var value))
                return "Введите числовое значение";

            var minBet = GetMinimumBet();
            // The bet must lie in [CurrentBet + 100, 10000]. With a CurrentBet of 500, 550 fails
            // and 600 passes. Once CurrentBet exceeds 9900, no value passes.
            if (value > 10000 || value < minBet)
                return $"Введите ставку в диапазона от {minBet} до 10000";

            // Returning null tells WPF validation there is no error.
            return null;
        }

        #endregion
    }
}
