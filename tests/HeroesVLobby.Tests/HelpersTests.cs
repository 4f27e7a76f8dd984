/*
 * Tests small helpers with fixed inputs: file indexing on a temp folder, display versions from a
 * bin config, edition maps and byte formatting.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Enums;
using HeroesVLobby.Configs;
using HeroesVLobby.Extensions;
using HeroesVLobby.Helpers;
using HeroesVLobby.SelfUpdate;
using Xunit;

namespace HeroesVLobby.Tests;

public class HelpersTests
{
    [Fact]
    public async Task IndexAllFiles_HashesNestedFilesByRelativePathAndSkipsClientFolders()
    {
        var root = Directory.CreateTempSubdirectory("index").FullName;
        try
        {
            // The files inside Logs, VPNClient and ModFiles are written only to show that those
            // folders are left out of the index; sub/deeper shows that nesting is followed.
            foreach (var folder in new[] { "sub/deeper", "Logs", "VPNClient", "ModFiles" })
            {
                Directory.CreateDirectory(Path.Combine(root, folder));
                File.WriteAllText(Path.Combine(root, folder, "file.txt"), folder);
            }
            File.WriteAllText(Path.Combine(root, "top.txt"), "top");

            var files = await new UpdateHelper().IndexAllFilesRecursively(root);

            Assert.Equal(new[] { Path.Combine("sub", "deeper", "file.txt"), "top.txt" }, files.Keys.Order());
            // The values are the lowercase hex SHA-256 of each file's bytes, and the keys use the
            // platform separator, through Path.Combine.
            Assert.Equal(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("top"))).ToLowerInvariant(), files["top.txt"]);
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void GetDisplayVersion_UsesTheExeBinOfTheEditionElseItsName()
    {
        var binConfig = new BinConfig();
        binConfig.BinVersionModels[FileType.OldGameExe] = new BinInfo { DisplayVersion = "3.1 RU" };

        Assert.Equal("3.1 RU", binConfig.GetDisplayVersion(GameVersion.Russian));
        // Closed has no matching bin entry here, so its enum name is used.
        Assert.Equal("Closed", binConfig.GetDisplayVersion(GameVersion.Closed));
    }

    [Fact]
    public void GetMaps_ListsTheEditionsMapsOrNone()
    {
        Assert.Contains(MapVersion.ElCeArena, GameVersion.TE.GetMaps());
        Assert.Empty(GameVersion.Universe.GetMaps());
    }

    [Fact]
    public void FormatBytes_StepsBy1024UpToTerabytes()
    {
        var culture = CultureInfo.CurrentCulture;
        // Invariant culture fixes the decimal point, so 1536 bytes gives 1536/1024 = 1.5KB, and
        // 2^50 gives 1024 terabytes because terabytes are the largest unit.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("1.5KB", 1536L.FormatBytes());
            Assert.Equal("500.0B", 500L.FormatBytes());
            Assert.Equal("1024.0TB", (1L << 50).FormatBytes());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
