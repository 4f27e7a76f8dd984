/*
 * Holds process-wide connection state in static properties and builds the gRPC bearer header from
 * the stored auth token.
 */
using Grpc.Core;
using HeroesVLobby.Enums;
using HeroesVLobby.IoC;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.Managers;

public static class ConnectionInformation
{
    public static long Id { get; set; }

    public static Prop<string> UserName { get; set; } = new();

    public static Prop<bool> IsGameInitialized { get; set; } = new ();

    public static Prop<VpnConnectionStatus> VpnConnectionStatus { get; set; } = new();

    /// <summary>
    /// Rebuilt on each read, so a changed token is picked up.
    /// </summary>
    public static Metadata AuthHeader =>
        new()
        {
            { "Authorization", $"Bearer {KernelHelper.UserSettings.AuthToken}" },
        };
}
