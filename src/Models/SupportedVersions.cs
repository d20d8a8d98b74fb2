using System.Text.Json.Serialization;

namespace Installer.Models;

/// <summary>
/// Поддерживаемые версии лицензионного менеджера
/// Получаются из versions.json в репозитории
/// </summary>
internal class SupportedVersions
{
    /// <summary>
    /// Assigned to every detected Revit as the version to install.
    /// </summary>
    public string Latest { get; set; }
    public string Stable { get; set; }
    public List<string> Versions { get; set; }

    /// <summary>
    /// Получает из Versions числовые представления (использующиеся в Revit)
    /// </summary>
    [JsonIgnore]
    public List<int> RevitVersions => Versions.Select(s => int.Parse("20" + s.Replace("R", ""))).ToList();
}
