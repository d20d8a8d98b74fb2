/*
 * Checks uninstalling against the temporary ApplicationData tree that the AppData collection
 * fixture shares. Each test builds the Revit Addins layout under AddinsFolder(year). It then calls
 * UninstallPlugins with a request naming those years and asserts on the result and on what is left
 * on disk. One case expects the plugin's manifest and folder to go while an unrelated manifest
 * stays. The other expects a year with nothing installed to report success with no errors.
 */
using Installer.Models;
using Installer.Services;

namespace Installer.Tests;

[Collection("AppData")]
public class PluginUninstallerTests(AppDataFixture appData)
{
    [Fact]
    public void RemovesAddinAndFolderForEachYearAndKeepsOtherFiles()
    {
        var config = AppDataFixture.ReadConfig();
        // Two years show that every target in the request is processed, not only the first.
        int[] years = [2041, 2042];
        foreach (var year in years)
        {
            var folder = appData.AddinsFolder(year);
            Directory.CreateDirectory(Path.Combine(folder, config.FolderName, "lib"));
            File.WriteAllText(Path.Combine(folder, config.FolderName, "lib", "a.dll"), "");
            File.WriteAllText(Path.Combine(folder, config.AddinFile), "");
            // A sibling manifest that must survive, so removal is limited to the configured addin
            // file.
            File.WriteAllText(Path.Combine(folder, "Other.addin"), "");
        }

        var result = new PluginUninstaller(new Logger(), config).UninstallPlugins(new UninstallationRequest
        {
            Targets = years.Select(y => new RevitVersionInfo { Year = y }).ToList()
        });

        Assert.True(result.Success);
        foreach (var year in years)
        {
            var folder = appData.AddinsFolder(year);
            Assert.False(File.Exists(Path.Combine(folder, config.AddinFile)));
            Assert.False(Directory.Exists(Path.Combine(folder, config.FolderName)));
            Assert.True(File.Exists(Path.Combine(folder, "Other.addin")));
        }
    }

    [Fact]
    public void YearWithNothingInstalledStillSucceeds()
    {
        // No test here creates a 2043 folder, so the uninstaller meets a missing Addins directory.
        var result = new PluginUninstaller(new Logger(), AppDataFixture.ReadConfig()).UninstallPlugins(new UninstallationRequest
        {
            Targets = [new RevitVersionInfo { Year = 2043 }]
        });

        Assert.True(result.Success);
        Assert.Empty(result.Errors);
    }
}
