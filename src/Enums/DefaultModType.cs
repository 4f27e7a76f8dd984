/*
 * Names the default mods; its only member is CombatUi219.
 */
namespace HeroesVLobby.Enums
{
    public enum DefaultModType
    {
        CombatUi219
    }
}
