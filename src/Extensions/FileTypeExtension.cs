/*
 * Maps each FileType to a Russian phrase naming that file for messages shown to the user. Most
 * phrases are in the genitive case (for example "файла запуска …" or "описания …"), so they read
 * as the object of a preceding word. The few bare names, such as "RTA" or "Random Wars", are used
 * as they stand.
 */
using Enums;

namespace HeroesVLobby.Extensions
{
    public static class FileTypeExtension
    {
        public static string GetFileDescription(this FileType fileType)
        {
            // A FileType with no arm here falls to the discard arm and yields the English text
            // "Undefined" rather than throwing.
            return fileType switch
            {
                FileType.VPNInstaller => "VPN клиента",
                FileType.UPWSExe => "файла запуска Universe",
                FileType.UPWSMap => "файла мода Universe",
                FileType.UPWSDescription => "описания мода Universe",
                FileType.UPWSUpdateDescription => "описания актуального патча Universe",
                FileType.RWZip => "Random Wars",
                FileType.RWDescription => "описания Random Wars",
                FileType.RWUpdateDescription => "описания изменений в Random Wars",
                FileType.RWExe => "файла запуска Random Wars",
                FileType.RtaDescription => "описания RTA",
                FileType.RtaMap => "RTA",
                FileType.RtaExe => "файла запуска RTA",
                FileType.HrtaDescription => "описания HRTA",
                FileType.HrtaMap => "HRTA",
                FileType.HrtaExe => "файла запуска HRTA",
                FileType.HrtaZip => "АСХИ",
                FileType.XrtaDescription => "описания XRTA",
                FileType.XrtaMap => "XRTA",
                FileType.XrtaExe => "файла запуска XRTA",
                FileType.RmgDescription => "описания RMG Advanced",
                FileType.RmgMap => "мода RMG Advanced",
                FileType.TeDescription => "описания TE",
                FileType.TeExe => "файла запуска TE",
                FileType.TeMap => "файла мода TE",
                FileType.TeRandomMapGenerator => "генератор карт TE",
                _ => "Undefined"
            };
        }
    }
}
