/*
 * Formats a byte count with one decimal place and a suffix scaled by 1024, going no higher than
 * TB.
 */
namespace HeroesVLobby.Extensions
{
    public static class LongExtensions
    {
        public static string FormatBytes(this long value)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB" };
            var i = 0;
            var dblSByte = (float)value;
            // Integer division decides when to step up a unit and the float keeps the fraction.
            // For example, 1536 gives 1.5KB, and anything beyond TB stays in TB.
            while ((value / 1024) != 0 && i < suffix.Length - 1)
            {
                i++;
                value /= 1024;
                dblSByte /= 1024.0f;
            }

            return $"{dblSByte:0.0}{suffix[i]}";
        }
    }
}
