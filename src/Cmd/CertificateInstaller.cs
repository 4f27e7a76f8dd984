/*
 * Adds or removes certificates with certutil, typed into a hidden cmd.exe through its redirected
 * stdin. InstallCertificate reports success only when the HasError extension, called with 2,
 * reports no error. DeleteCertificate sends its command and closes without checking.
 */
using HeroesVLobby.Extensions;
using System.Diagnostics;
using System.Threading.Tasks;


namespace HeroesVLobby.Cmd
{
    public class CertificateInstaller : ICertificateInstaller
    {
        public async Task<bool> InstallCertificate(string certificateStoreName ,string fileName)
        {        
            var cmd = ConfigureDefaultCmd();
            cmd.StartInfo.FileName = "cmd.exe";
            cmd.StartInfo.RedirectStandardInput = true;
            cmd.StartInfo.RedirectStandardOutput = true;
            cmd.StartInfo.RedirectStandardError = true;
            cmd.StartInfo.CreateNoWindow = true;
            cmd.StartInfo.UseShellExecute = false;

            cmd.Start();

            await cmd.StandardInput.WriteLineAsync($"certutil -addstore {QuoteArgument(certificateStoreName)} {QuoteArgument(fileName)}");

            var hasError = await cmd.HasError(2);

            cmd.Close();

            return hasError == false;
        }

        public void DeleteCertificate(string certificateStoreName, string certificateName)
        {
            var cmd = ConfigureDefaultCmd();
            cmd.Start();

            cmd.StandardInput.WriteLine($"certutil -delstore {QuoteArgument(certificateStoreName)} {QuoteArgument(certificateName)}");

            cmd.Close();
        }

        static string QuoteArgument(string value)
        {
            // Double quotes are removed so the value cannot end the quoting, and percent signs so
            // cmd does not expand variables. For example, my"ca%.crt becomes "myca.crt", and null
            // becomes "".
            return "\"" + value?.Replace("\"", "").Replace("%", "") + "\"";
        }

        static Process ConfigureDefaultCmd()
        {
            var cmd = new Process();
            cmd.StartInfo.FileName = "cmd.exe";
            cmd.StartInfo.RedirectStandardInput = true;
            cmd.StartInfo.RedirectStandardOutput = true;
            cmd.StartInfo.RedirectStandardError = true;
            cmd.StartInfo.CreateNoWindow = true;
            cmd.StartInfo.UseShellExecute = false;

            return cmd;
        }
    }
}
