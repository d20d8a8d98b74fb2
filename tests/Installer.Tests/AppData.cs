using Installer.Models;
using Newtonsoft.Json;

namespace Installer.Tests;

/// <summary>
/// Points ApplicationData (XDG_CONFIG_HOME on Linux) at a temporary folder for the tests
/// of this collection, and reads the embedded settings as InstallerModel.GetConfig does.
/// </summary>
public class AppDataFixture
{
    public string Root { get; } = Directory.CreateTempSubdirectory("installer-tests").FullName;

    public AppDataFixture() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);

    public string AddinsFolder(int year) => Path.Combine(Root, "Autodesk", "Revit", "Addins", year.ToString());

    public static Config ReadConfig()
    {
        using var stream = typeof(Config).Assembly.GetManifestResourceStream("Installer.Files.appsettings.json");
        using var reader = new StreamReader(stream!);
        return JsonConvert.DeserializeObject<Config>(reader.ReadToEnd())!;
    }
}

[CollectionDefinition("AppData")]
public class AppDataCollection : ICollectionFixture<AppDataFixture> { }
