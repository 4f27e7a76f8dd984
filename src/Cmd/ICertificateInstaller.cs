/*
 * Adds a certificate file to a named store, reporting success, and removes one by name.
 */
using System.Threading.Tasks;

namespace HeroesVLobby.Cmd
{
    public interface ICertificateInstaller
    {
        Task<bool> InstallCertificate(string certificateStoreName, string fileName);

        void DeleteCertificate(string certificateStoreName, string certificateName);
    }
}
