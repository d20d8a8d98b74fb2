using Installer.Models;

namespace Installer.Services.Interfaces;

/// <summary>
/// Провайдер версий плагина в установщике
/// </summary>
public interface IInstallerVersionsProvider
{
    /// <summary>
    /// Fills the installer's plugin version into each passed Revit entry.
    /// </summary>
    public void GetInstallerPluginVersions(List<RevitVersionInfo> revitVersions);
}
