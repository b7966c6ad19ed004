/*
 * Checks static helpers of PresenterService that need no server: the local asset folders and paths
 * by type, the size text in megabytes, and the contact credential hash. The asset test moves the
 * process into a temporary folder and moves it back in finally.
 */
using System;
using System.IO;
using PresenterAPI.WebServices;
using PresenterAPI.WebServices.Components;
using Xunit;

// CreateAssetFolders works in the current folder, which all tests share.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PresenterServiceTests
{
    [Fact]
    public void AssetFoldersHoldEachTypeAndNamesStayInside()
    {
        // The previous folder is restored in finally so that later tests do not run inside the
        // deleted temporary folder.
        string previous = Directory.GetCurrentDirectory();
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        try
        {
            PresenterService.CreateAssetFolders();
            string[] folders = { "images", "media", "audio", "scripts", "style", "flash" };
            for (int type = 1; type <= 6; type++)
            {
                // An empty filename leaves just the folder and a backslash, which checks the
                // type-to-folder mapping at index type − 1 (1 images through 6 flash) and that the
                // folder exists.
                string path = PresenterService.GetLocalFilePath(new Asset { filename = "", type = type }, "");
                Assert.Equal(folders[type - 1] + "\\", path);
                Assert.True(Directory.Exists(path));
            }
            Assert.Equal("images\\a.png", PresenterService.GetLocalFilePath(new Asset { filename = "a.png", type = 1 }, ""));
            // Rooted names, and names that climb out of the folder with "..", are expected to
            // throw ArgumentException.
            Assert.Throws<ArgumentException>(() => PresenterService.GetLocalFilePath(new Asset { filename = "/etc/passwd", type = 1 }, ""));
            Assert.Throws<ArgumentException>(() => PresenterService.GetLocalFilePath(new Asset { filename = "..\\a.png", type = 1 }, ""));
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void FileSizeIsInMegabytesAndNeverBlank()
    {
        // 1572864 bytes is 1.5 × 1048576, giving "1.5"; zero bytes is expected to give "0.1", not
        // "0".
        Assert.Equal("1.5", PresenterService.downloadFileSizeString(1572864));
        Assert.Equal("0.1", PresenterService.downloadFileSizeString(0));
    }

    [Fact]
    public void CredentialHashDependsOnEmailAndPassword()
    {
        string hash = PresenterService.GetContactCredentialHash("ann@example.com", "pw");
        // The pattern is 16 uppercase hex bytes joined by dashes.
        Assert.Matches("^([0-9A-F]{2}-){15}[0-9A-F]{2}$", hash);
        Assert.NotEqual(hash, PresenterService.GetContactCredentialHash("bob@example.com", "pw"));
        Assert.NotEqual(hash, PresenterService.GetContactCredentialHash("ann@example.com", "pw2"));
        // A null email is expected to hash the same as an empty one.
        Assert.Equal(PresenterService.GetContactCredentialHash("", "pw"), PresenterService.GetContactCredentialHash(null, "pw"));
    }
}
