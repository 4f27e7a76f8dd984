/*
 * Self-update file steps: cleanup, recursive indexing into relative-path-to-hash maps, and
 * replacing local files by comparing them with remote ones.
 */
namespace HeroesVLobby.SelfUpdate;

public interface IUpdateHelper
{
    void CleanupOldFiles();

    Task<Dictionary<string, string>> IndexAllFilesRecursively(string basePath, string relativePath = "", Dictionary<string, string> files = null);

    void ReplaceOldFiles(Dictionary<string, string> local, Dictionary<string, string> remote);
}
