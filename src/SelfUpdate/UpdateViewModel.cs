/*
 * Observable state the self-updater writes while running: bytes downloaded, total bytes and a
 * status message.
 */
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.SelfUpdate
{
    class UpdateViewModel
    {
        public Prop<long> DownloadedBytes { get; set; } = new();

        public Prop<long> TotalBytes { get; set; } = new();

        public Prop<string> State { get; set; } = new();
    }
}
