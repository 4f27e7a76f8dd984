/*
 * Holds one nullable FileType per game file role (Exe, Map, Pak, Description, PatchDescription),
 * so any role can stay unset.
 */
using Enums;

namespace HeroesVLobby.Enums
{
    public class GameBinInfo
    {
        public FileType? Exe { get; set; }
        
        public FileType? Map { get; set; }
        
        public FileType? Pak { get; set; }
        
        public FileType? Description { get; set; }
        
        public FileType? PatchDescription { get; set; }
    }
}
