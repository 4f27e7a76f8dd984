/*
 * Holds the four sidebar tabs in this order, resolved from the container once, when SideBar is
 * first used.
 */
using HeroesVLobby.IoC;
using HeroesVLobby.Sidebar.SideBarElements;

namespace HeroesVLobby.Sidebar
{
    static class SideBar
    {
        public static ISideBarElement[] Menu { get; } = new ISideBarElement[]
        {
            KernelHelper.Get<LobbyTab>(),
            KernelHelper.Get<GameTab>(),
            KernelHelper.Get<SettingsTab>(),
            KernelHelper.Get<SkillWheelTab>()
        };
    }
}
