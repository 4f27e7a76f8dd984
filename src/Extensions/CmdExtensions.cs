/*
 * Decides whether a started process reported an error by waiting up to timeOutSec seconds for one
 * line of standard error. A logged non-empty line counts as an error, and a timeout counts as
 * none.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Serilog;

namespace HeroesVLobby.Extensions
{
    public static class CmdExtensions
    {
        public static async Task<bool> HasError(this Process cmd, int timeOutSec = 2)
        {
            try
            {
                var outputError = await cmd.StandardError.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(timeOutSec));
                Log.Information("PWS/CMD output: " + outputError);
                // A null line, which means the stream has ended, also counts as no error.
                return !string.IsNullOrEmpty(outputError);
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
    }
}
