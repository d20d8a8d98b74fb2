/*
 * Validates the embedded settings and the versions feed format. One test requires each Config
 * property to be a non-empty string and the resources named from those values to exist; the other
 * parses a sample feed.
 */
using System.Net.Http.Json;
using Installer.Models;

namespace Installer.Tests;

public class SettingsTests
{
    [Fact]
    public void EmbeddedSettingsFillEveryPropertyAndNameTheOtherResources()
    {
        var config = AppDataFixture.ReadConfig();

        foreach (var property in typeof(Config).GetProperties())
            Assert.False(string.IsNullOrEmpty((string?)property.GetValue(config)), property.Name);

        var resources = typeof(Config).Assembly.GetManifestResourceNames();
        // A Name of "Foo" requires the resource Installer.Files.branding.foo.favicon.ico.
        Assert.Contains($"Installer.Files.branding.{config.Name.ToLower()}.favicon.ico", resources);
        Assert.Contains("Installer.Files.addins." + config.AddinFile, resources);
    }

    [Fact]
    public async Task VersionsJsonGivesLatestAndRevitYears()
    {
        var content = new StringContent("""{"latest":"1.4.2","stable":"1.4.0","versions":["R23","R24"]}""");

        var versions = await content.ReadFromJsonAsync<SupportedVersions>();

        Assert.Equal("1.4.2", versions!.Latest);
        // "R23" and "R24" come back as 2023 and 2024.
        Assert.Equal([2023, 2024], versions.RevitVersions);
    }
}
