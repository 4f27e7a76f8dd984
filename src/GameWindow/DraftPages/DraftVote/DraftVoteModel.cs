/*
 * Holds the local user's draft-type choice as four bound flags and converts it to a DraftType.
 * Update reads the draft type the server stores for this user, choosing the side through
 * GetUserModel. It then sets the matching flag and locks the controls once a type is recorded.
 * GetDraftType reads the flags back in a fixed priority order.
 */
using DraftModels;
using Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.GameWindow.DraftPages.DraftVote
{
    public class DraftVoteModel : IGameWindowUpdater
    {
        public Prop<bool> IsFullRandom { get; set; }
        
        public Prop<bool> IsPickBan { get; set; }
        
        public Prop<bool> IsBargaining { get; set; }
        
        public Prop<bool> IsStrikingOut { get; set; }
        
        public Prop<bool> IsEnabled { get; set; }

        public RelayCommand AcceptCommand { get; set; }

        public DraftVoteModel()
        {
            IsBargaining = new Prop<bool>();
            IsPickBan = new Prop<bool>();
            IsStrikingOut = new Prop<bool>();
            // The page starts with full random selected and the choice editable.
            IsFullRandom = new Prop<bool> { Value = true };
            IsEnabled = new Prop<bool> { Value = true };
        }

        public DraftType GetDraftType()
        {
            // The flags are checked in priority order, so if several are true, Bargaining beats
            // PickBan, which beats FullRandom, which beats StrikingOut. If all are false, the
            // result is UserInput.
            if (IsBargaining.Value)
                return DraftType.Bargaining;
            
            if (IsPickBan.Value)
                return DraftType.PickBan;
            
            if (IsFullRandom.Value)
                return DraftType.FullRandom;
            
            if (IsStrikingOut.Value)
                return DraftType.StrikingOut;
            
            return DraftType.UserInput;
        }

        public void Update(GameState gameState)
        {
            var draftType = gameState.GetUserModel().IsFirstUser ? gameState.FirstUserDraftType : gameState.SecondUserDraftType;
            // Any DraftType without a case here leaves every flag unchanged.
            switch (draftType)
            {
                case DraftType.FullRandom:
                    IsFullRandom.Value = true;
                    IsEnabled.Value = false;
                    break;
                case DraftType.PickBan:
                    IsPickBan.Value = true;
                    IsEnabled.Value = false;
                    break;
                case DraftType.Bargaining:
                    IsBargaining.Value = true;
                    IsEnabled.Value = false;
                    break;
                case DraftType.StrikingOut:
                    IsStrikingOut.Value = true;
                    IsEnabled.Value = false;
                    break;
                // UserInput is what GetDraftType returns when no flag is set, and here it keeps
                // the controls editable without touching any flag.
                case DraftType.UserInput:
                    IsEnabled.Value = true;
                    break;
            }
        }
    }
}
