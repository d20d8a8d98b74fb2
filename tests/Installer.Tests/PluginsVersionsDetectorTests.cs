/*
 * Puts a real DLL in the 2031 plugin folder and none for 2032. It then expects the detector to
 * fill in the matching RevitVersionInfo from the file's FileVersion and to set the other to null.
 */
using System.Diagnostics;
using Installer.Models;
using Installer.Services;

namespace Installer.Tests;

[Collection("AppData")]
public class PluginsVersionsDetectorTests(AppDataFixture appData)
{
    [Fact]
    public void ReadsFileVersionOfInstalledDllAndNullWhereAbsent()
    {
        var config = AppDataFixture.ReadConfig();
        var pluginFolder = Directory.CreateDirectory(Path.Combine(appData.AddinsFolder(2031), config.FolderName)).FullName;
        // Any assembly with a version resource will do; the assertion below compares against this
        // same file.
        var dll = typeof(PluginsVersionsDetectorTests).Assembly.Location;
        File.Copy(dll, Path.Combine(pluginFolder, "StarterRevit.dll"), true);
        // Starting both at "stale" proves the detector overwrites the value rather than keeping
        // it.
        var installed = new RevitVersionInfo { Year = 2031, UserCurrentPluginVersion = "stale" };
        var absent = new RevitVersionInfo { Year = 2032, UserCurrentPluginVersion = "stale" };

        new PluginsVersionsDetector(config).DetectPluginsVersions([installed, absent]);

        Assert.Equal(FileVersionInfo.GetVersionInfo(dll).FileVersion, installed.UserCurrentPluginVersion);
        Assert.Null(absent.UserCurrentPluginVersion);
    }
}
