using Enums;
using HeroesVLobby.Helpers;

namespace HeroesVLobby.Configs
{
    /// <summary>
    /// Read from binConfig.json at start and written back by KernelHelper.SaveBinConfig.
    /// </summary>
    public class BinConfig
    {
        public Dictionary<FileType, BinInfo> BinVersionModels { get; set; } = new();

        public bool IsCertificateInstalled { get; set; }

        public bool IsVpnConfigured { get; set; }

        public long VpnConfigurationCounter { get; set; }

        public bool IsBinRefreshed { get; set; }

        public BinInfo BinInfo(FileType fileType) => BinVersionModels[fileType];

        /// <summary>
        /// The display version of the edition's exe, or the edition's name while that exe is unknown.
        /// </summary>
        public string GetDisplayVersion(GameVersion gameVersion)
        {
            var exe = PathHelper.ModeBinInfos.GetValueOrDefault(gameVersion)?.Exe;
            if (exe.HasValue && BinVersionModels.TryGetValue(exe.Value, out var binInfo) && !string.IsNullOrEmpty(binInfo.DisplayVersion))
            {
                return binInfo.DisplayVersion;
            }

            return gameVersion.ToString();
        }
    }
}
