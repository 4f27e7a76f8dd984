/*
 * Swaps launcher files by content for the self-updater. IndexAllFilesRecursively maps each file's
 * path, relative to a root, to its SHA-256 hex digest. The updater indexes both the installed
 * client and the extracted temp copy, and ReplaceOldFiles compares the two maps. Changed installed
 * files are renamed with an .old suffix instead of being deleted, new files are moved into place,
 * and CleanupOldFiles removes the .old leftovers on the next run.
 */
using Enums;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Helpers;
using System.Security.Cryptography;

namespace HeroesVLobby.SelfUpdate;

public class UpdateHelper : IUpdateHelper
{
    /// <summary>
    /// Config files kept across updates; they are matched on file name only, ignoring case, so the
    /// extracted package never overwrites them.
    /// </summary>
    private readonly HashSet<string> ignoredFiles = new(StringComparer.InvariantCultureIgnoreCase)
    {
        "binConfig.json",
        "userSettings.json",
    };

    public void CleanupOldFiles()
    {
        // Iterative depth-first walk that uses an explicit stack instead of recursion.
        var stack = new Stack<string>();
        stack.Push(PathHelper.ClientPath);
        while (stack.Count > 0)
        {
            foreach (var element in Directory.GetFileSystemEntries(stack.Pop()))
            {
                if ((File.GetAttributes(element) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    stack.Push(element);
                    continue;
                }

                if (!element.EndsWith(".old"))
                {
                    continue;
                }

                try
                {
                    File.Delete(element);
                }
                catch (Exception e)
                {
                    // A failed delete is reported and the walk goes on; the file stays until a
                    // later call.
                    DialogManager.Error("Fatal error", e.Message, NativeDialogButtons.Accept);
                }
            }
        }
    }

    /// <summary>
    /// Keys are relative paths built by appending each level's entry to relativePath, for example
    /// Sub\a.dll for a file in basePath\Sub. The same dictionary is passed through the recursive
    /// calls and returned.
    /// </summary>
    public async Task<Dictionary<string, string>> IndexAllFilesRecursively(string basePath, string relativePath = "", Dictionary<string, string> files = null)
    {
        files ??= new Dictionary<string, string>();
        foreach (var filePath in Directory.GetFileSystemEntries(basePath))
        {
            var fileAttributes = File.GetAttributes(filePath);
            var absoluteFilePath = Path.Combine(basePath, filePath);
            var relative = Path.Combine(relativePath, Path.GetRelativePath(basePath, filePath));

            if ((fileAttributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                // A case-sensitive substring test on the whole path, so no directory whose path
                // contains one of these names is indexed.
                if (filePath.Contains("Logs") is false &&
                    filePath.Contains("VPNClient") is false &&
                    filePath.Contains("ModFiles") is false)
                {
                    await IndexAllFilesRecursively(absoluteFilePath, relative, files);
                }
            }
            else
            {
                files.Add(relative, ComputeSHA256Checksum(absoluteFilePath));
            }
        }

        return files;
    }

    /// <summary>
    /// Each of the 32 hash bytes becomes two lowercase hex digits, giving a 64-character string.
    /// </summary>
    private static string ComputeSHA256Checksum(string filename)
    {
        using var sha256 = SHA256.Create();
        using var localFile = File.OpenRead(filename);
        
        var hashValue = sha256.ComputeHash(localFile);
        var stringBuilder = new System.Text.StringBuilder(512);
        foreach (var b in hashValue)
        {
            stringBuilder.Append($"{b:x2}");
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Both maps come from IndexAllFilesRecursively. Files present only locally are left alone, and
    /// equal hashes mean no move. Example: local {a:1, b:2} and remote {a:1, b:3, c:4} rename b to
    /// b.old, then move b and c from the temp folder. The temp folder is deleted at the end.
    /// </summary>
    public void ReplaceOldFiles(Dictionary<string, string> local, Dictionary<string, string> remote)
    {
        var filesToMove = new List<string>();
        foreach (var (file, remoteHash) in remote)
        {
            if (ignoredFiles.Contains(Path.GetFileName(file)))
            {
                continue;
            }

            if (local.ContainsKey(file) is false)
            {
                filesToMove.Add(file);
                continue;
            }

            var localHash = local[file];
            if (localHash != remoteHash)
            {
                // Renaming frees the target path for the new copy and keeps the old file for
                // CleanupOldFiles.
                var path = $"{PathHelper.GetClientPathFor(file)}.old";
                File.Move(PathHelper.GetClientPathFor(file), path);
                filesToMove.Add(file);
            }
        }

        foreach (var file in filesToMove)
        {
            var source = Path.Combine(PathHelper.TempLauncherPath, file);
            var destination = PathHelper.GetClientPathFor(file);
            // Creates the parent folder when the destination is absent, which covers files in new
            // subdirectories.
            if (File.Exists(destination) is false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
            }

            File.Move(source, destination);
        }

        Directory.Delete(PathHelper.GetClientPathFor("temp"), true);
    }
}
