/*
 * A settings entry: a label, a description and a control object.
 */
namespace HeroesVLobby.Settings;

public interface ISettingItem
{
    string Text { get; }

    string Description { get; }

    object InternalControl { get; }
}
