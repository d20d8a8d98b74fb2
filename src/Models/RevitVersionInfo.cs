namespace Installer.Models;

/// <summary>
/// Describes one detected Revit install and its plugin version state.
/// </summary>
public class RevitVersionInfo
{
    public required int Year { get; set; }
    public string InstallPath { get; set; }
    //версия лицензионного менеджера, находится в versions.json
    public string InstallerPluginVersion { get; set; }  
    
    //версия лицензионного менеджера, установленная пользователем
    //если плагин не установлен, то версия отсутствует
    public string? UserCurrentPluginVersion { get; set; }
}
