namespace HeroesVLobby.Configs
{
    /// <summary>
    /// A downloaded file as recorded in binConfig.json.
    /// </summary>
    public class BinInfo
    {
        public long Version { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string DisplayVersion { get; set; }
    }
}
