using Installer.Models;

namespace Installer.Services.Interfaces;

/// <summary>
///  Обнаружитель установленных версий Revit
/// </summary>
public interface IRevitDetector
{
    /// <summary>
    /// Each returned entry later receives versions from versions.json and the plugin detector.
    /// </summary>
    public List<RevitVersionInfo> DetectInstalledVersions();
}
