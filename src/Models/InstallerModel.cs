/*
 * Sets up the installer's state on construction. It reads the embedded appsettings.json into
 * Config, points an HttpClient at the release branch named in Config.Branch, downloads
 * versions.json, detects the installed supported Revit versions, and checks which plugin versions
 * are already present. Each detected RevitVersionInfo is wrapped, not copied, in a RevitVersionVM,
 * so LoadVersion and Uninstall change the same objects the view models hold. Constructor order
 * matters: the assembly must be set before GetConfig, Config before the base address and services,
 * and the client before GetSupportedVersions. Every network call blocks the caller until it
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using Installer.Services;
using Installer.Services.Interfaces;
using Installer.Services.Netinstall;
using Installer.ViewModels;
using Newtonsoft.Json;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows;

namespace Installer.Models
{
    /// <summary>
    /// Основная модель установщика
    /// </summary>
    public class InstallerModel
    {
        private IRevitDetector _revitDetector;
        private IPluginsVersionsDetector _pluginsVersionsDetector;
        private IPluginInstaller _pluginInstaller;
        private IPluginUninstaller _pluginUninstaller;
        private ILogger _logger;
        private string _baseURL;
        private SupportedVersions _supportedVersions;
        private HttpClient _client;
        /// <summary>
        /// Prefix shared by the embedded resource names and the keys LoadVersion writes into
        /// application resources.
        /// </summary>
        private readonly string _defaultNamespace = "Installer.Files";
        private List<RevitVersionInfo> _revitVersionInfo;

        /// <summary>
        /// View models для установщика и удалятора
        /// </summary>
        public ObservableCollection<RevitVersionVM> Versions { get; set; }

        /// <summary>
        /// Конфигурационный файл
        /// </summary>
        public Config Config { get; set; }

        /// <summary>
        /// Название установщика
        /// </summary>
        public string AppName => Config.DisplayName;

        private Assembly _assembly;

        public InstallerModel()
        {
            _assembly = Assembly.GetExecutingAssembly();
            
            //переменные
            Config = GetConfig();
            
            // The trailing slash makes relative requests such as versions.json append after the
            // branch segment instead of replacing it.
            _baseURL = $"https://git.releases.example/plugins/revit-release/-/raw/{Config.Branch}/";
            
            
            //консоль
            _logger = new Logger();
            
            //обнаружение установленных плагинов
            _pluginsVersionsDetector = new PluginsVersionsDetector(Config);
            
            //установка плагинов
            _pluginInstaller = new PluginInstaller(_logger, Config);
            
            
            //удаление плагинов
            _pluginUninstaller = new PluginUninstaller(_logger, Config);
            
            //настраиваем httpClient
            _client = new HttpClient();
            _client.BaseAddress = new Uri(_baseURL);
            
            //обнаружение Revit
            _supportedVersions = GetSupportedVersions();

            // Supported version strings become years before detection, e.g. "R24" becomes 2024.
            _revitDetector = new RevitDetector_netinstall(_supportedVersions.RevitVersions);
            _revitVersionInfo = _revitDetector.DetectInstalledVersions();
            // Every detected version is offered the Latest release, not Stable.
            _revitVersionInfo.ForEach(rv => rv.InstallerPluginVersion = _supportedVersions.Latest);
            
            // Works on the same objects the view models wrap next, so they start with the detected
            // installed versions.
            _pluginsVersionsDetector.DetectPluginsVersions(_revitVersionInfo);
            
            
            Versions = new ObservableCollection<RevitVersionVM>(_revitVersionInfo.Select(s => new RevitVersionVM() {Info = s}));
        }

        private SupportedVersions GetSupportedVersions()
        {
            // Blocks on .Result. A non-success status throws on the next line, and a JSON null
            // body yields null, which becomes an exception below.
            var response = _client.GetAsync("versions.json?inline=false").Result;
            response.EnsureSuccessStatusCode();
            var result = response.Content.ReadFromJsonAsync<SupportedVersions>().Result;
            if (result == null)
            {
                throw new Exception("Ошибка загрузки поддерживаемых версий");
            }

            return result;
        }

        /// <summary>
        /// Загрузить файлы для версии из репозитория и загрузить в память
        /// </summary>
        /// <param name="info"></param>
        /// <exception cref="Exception"></exception>
        public void LoadVersion(RevitVersionInfo info)
        {
            // Downloads the archive named after the year, e.g. 2024.zip, relative to the branch
            // base address.
            var response = _client.GetAsync($"{info.Year}.zip").Result;
            response.EnsureSuccessStatusCode();

            // The unread response stream is stored under a key like Installer.Files.2024.zip
            // before InstallPlugins runs, replacing any stream left there for that year by an
            // earlier call.
            Application.Current.Resources[$"{_defaultNamespace}.{info.Year}.zip"] = response.Content.ReadAsStream();

            var installationResult = _pluginInstaller.InstallPlugins(new InstallationRequest()
            {
                Targets = [info]
            });

            // On failure the collected errors are joined one per line into the exception message,
            // and the version fields stay unchanged.
            if (!installationResult.Success)
            {
                throw new Exception("Возникли ошибки: \n " + string.Join("\n", installationResult.Errors));
            }

            // Records the offered version as installed, so the user's version now matches the
            // installer's.
            info.UserCurrentPluginVersion = info.InstallerPluginVersion;
        }

        public void Uninstall(RevitVersionInfo info)
        {
            var uninstallationResult = _pluginUninstaller.UninstallPlugins(new UninstallationRequest()
            {
                Targets = [info]
            });

            if (!uninstallationResult.Success)
            {
                throw new Exception("Возникли ошибки: \n " + string.Join("\n", uninstallationResult.Errors));
            }

            // Null means no plugin is installed for this Revit version.
            info.UserCurrentPluginVersion = null;
        }

        public Icon? GetIcon()
        {
            // The resource name depends on the lowercased Config.Name, e.g. Foo looks for
            // Installer.Files.branding.foo.favicon.ico. A missing resource returns null rather
            // than throwing.
            using var stream = _assembly.GetManifestResourceStream($"{_defaultNamespace}.branding.{Config.Name.ToLower()}.favicon.ico");
            
            if (stream != null)
            {
                return new Icon(stream);
            }

            return null;
        }
        
        /// <summary>
        /// Получить конфигурационный файл
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private Config GetConfig()
        {
            // Config comes only from the embedded appsettings.json, so the constructor fails if it
            // is absent.
            using var stream = _assembly.GetManifestResourceStream($"{_defaultNamespace}.appsettings.json");
            
            if(stream == null)
            {
                throw new Exception("Не удалось найти ресурс appsettings.json");
            }
            using var reader = new StreamReader(stream);
            var content = reader.ReadToEnd();

            return JsonConvert.DeserializeObject<Config>(content);
        }
        
    }
}
