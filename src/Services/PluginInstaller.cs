/*
 * Installs the plugin into the per-user Revit Addins folder of each requested year. For each
 * target it takes a zip from the WPF application resources, extracts it to the temp folder and
 * moves the extracted year subfolder into the plugin folder. It then writes the .addin manifest
 * from an embedded resource and, if a second plugin folder already exists, downloads that year's
 * zip from a repository branch and refreshes that folder the same way. A failure for one year is
 * logged and added to the result's errors, and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using Installer.Models;
using Installer.Services.Interfaces;

namespace Installer.Services
{
    public class PluginInstaller : IPluginInstaller
    {
        Config _config;
        private string AddinFileName => _config.AddinFile;
        private const string ResourceFolder = "Installer.Files";

        private readonly ILogger _logger;

        /// <summary>
        /// Holds the current target's year; InstallPlugins sets it before each extraction because
        /// InstallPlugin reads this field, not a parameter, to find the extracted subfolder.
        /// </summary>
        int year;

        public PluginInstaller(ILogger logger, Config config)
        {
            _logger = logger;
            _config = config;
        }

        public InstallationResult InstallPlugins(InstallationRequest request)
        {
            var result = new InstallationResult { Errors = new List<string>() };

            foreach (var revit in request.Targets)
            {
                // For year 2024 this gives the resource key Installer.Files.2024.zip and the
                // folder ApplicationData\Autodesk\Revit\Addins\2024.
                string zipResourceName = $"{ResourceFolder}.{revit.Year}.zip";
                string appDataAddinsFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Autodesk", "Revit", "Addins", revit.Year.ToString());
                year = revit.Year;
                _logger.LogInfo("Установка пакета " + zipResourceName + " в директорию " + appDataAddinsFolder);
                InstallPluginFromResource(zipResourceName, appDataAddinsFolder, revit.Year, result.Errors);
            }
            // An empty Targets list gives Success true with no errors.
            result.Success = result.Errors.Count == 0;
            return result;
        }

        private void InstallPluginFromResource(string zipResourceName, string destination, int year, List<string> errors)
        {
            try
            {
                string pluginDestination = Path.Combine(destination, _config.FolderName);

                using MemoryStream pluginStream = (MemoryStream)(Application.Current.Resources[zipResourceName]);
                // A missing key yields null and is reported as an error; an object that is not a
                // MemoryStream makes the cast throw into the general catch.
                if (pluginStream == null)
                {
                    errors.Add($"Ресурс {zipResourceName} не найден в сборке.");
                    _logger.LogError($"Ресурс {zipResourceName} не найден в сборке, обратитесь к поставщику установщика.");
                    return;
                }

                
                // The steps run in order, and a throw skips the ones after it, so a failed
                // download still leaves the new plugin folder and manifest in place.
                InstallPlugin(pluginStream, pluginDestination);
                InstallAddin(destination, errors);
                UpdateSecondIfExists(destination, year);
                _logger.LogInfo($"Распаковка {zipResourceName} в директорию {pluginDestination}.");
            }
            catch (IOException ioEx) when (ioEx.HResult == unchecked((int)0x80070020))
            {
                // The HResult filter picks out the I/O failure that this handler reports as files
                // held by another process, asking the user to close Revit; other IOExceptions fall
                // to the next clause.
                _logger.LogError($"Файлы директории {destination} заняты другим процессом. Закройте Revit.", ioEx);
                errors.Add($"Ошибка при распаковке для {year}: {ioEx.Message}");
            }
            catch (IOException ioEx)
            {
                _logger.LogError("Ошибка ввода-вывода", ioEx);
                errors.Add($"Ошибка при распаковке для {year}: {ioEx.Message}");
            }
            catch (UnauthorizedAccessException uaEx)
            {
                _logger.LogError($"Нет доступа к файлу/директории: {destination}", uaEx);
                errors.Add($"Ошибка при распаковке для {year}: {uaEx.Message}");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message, ex);
                errors.Add($"Ошибка при распаковке для {year}: {ex.Message}");
            }
        }

        private void InstallAddin(string destination, List<string> errors)
        {
            try
            {
                // The manifest resource name is Installer.Files.addins. plus AddinFile, and
                // File.Create overwrites any existing manifest of that name.
                string pluginDestination = Path.Combine(destination, AddinFileName);

                using Stream pluginStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Installer.Files.addins." + AddinFileName);
                if (pluginStream == null)
                {
                    errors.Add($"Ресурс {AddinFileName} не найден в сборке.");
                    _logger.LogError($"Ресурс {AddinFileName} не найден в сборке, обратитесь к поставщику установщика.");
                    return;
                }

                using FileStream fileStream = File.Create(pluginDestination);
                {
                    _logger.LogInfo($"Копирование {AddinFileName} в директорию {destination}.");
                    pluginStream.CopyTo(fileStream);
                }
            }
            catch
            {
                throw;
            }
        }

        private void InstallPlugin(Stream pluginStream, string pluginDestination)
        {
            try
            {
                using (var archive = new ZipArchive(pluginStream, ZipArchiveMode.Read))
                {
                    // The archive must hold a top-level folder named after the year, e.g. 2024,
                    // and only that folder's contents are moved; other entries stay in the temp
                    // folder.
                    var tempFolder = Path.GetTempPath();
                    archive.ExtractToDirectory(tempFolder ?? "", overwriteFiles: true);
                    var fromPath = Path.Combine(tempFolder, year.ToString());
                    MoveFolderContents(fromPath, pluginDestination);
                }
            }
            catch
            {
                throw;
            }
        }

        private void UpdateSecondIfExists(string destination, int year)
        {
            var pathToCheckSecond = Path.Combine(destination, _config.SecondFolder);
            // The second plugin is only refreshed, never installed: with no folder of that name
            // under Addins, this step does nothing.
            if (Directory.Exists(pathToCheckSecond))
            {
                string tempPath = Path.GetTempPath();

                string baseURL = "https://git.vendor.example/plugins/revit-release/-/raw/" + _config.SecondBranch + "/";

                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(baseURL);
                // The download blocks on the task result; a non-success status throws, and
                // InstallPluginFromResource records it as an error for the year.
                using (Stream pluginStream = client.GetAsync($"{year}.zip").Result.EnsureSuccessStatusCode().Content.ReadAsStream())
                {
                    using (var archive = new ZipArchive(pluginStream, ZipArchiveMode.Read))
                    {
                        archive.ExtractToDirectory(tempPath ?? "", overwriteFiles: true);
                        var fromPathSecond = Path.Combine(tempPath, year.ToString());
                        var destinationSecond = Path.Combine(destination, _config.SecondFolder);
                        MoveFolderContents(fromPathSecond, destinationSecond);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces destinationFolder with sourceFolder's contents: the old destination is deleted,
        /// files are moved, subfolders recurse, and each emptied source folder is removed. A
        /// missing source throws DirectoryNotFoundException.
        /// </summary>
        private void MoveFolderContents(string sourceFolder, string destinationFolder)
        {
            if (!Directory.Exists(sourceFolder))
            {
                throw new DirectoryNotFoundException($"Исходная папка не найдена: {sourceFolder}");
            }

            if (Directory.Exists(destinationFolder))
            {
                // Deleting first means files present only in the old installation do not survive.
                Directory.Delete(destinationFolder, true);
            }

            Directory.CreateDirectory(destinationFolder);
            foreach (var file in Directory.GetFiles(sourceFolder))
            {
                var fileName = Path.GetFileName(file);
                var destFile = Path.Combine(destinationFolder, fileName);
                File.Move(file, destFile);
            }

            foreach (var direc in Directory.GetDirectories(sourceFolder))
            {
                var nestedFolderName = Path.GetFileName(direc);
                var newDestinationFolder = Path.Combine(destinationFolder, nestedFolderName);
                MoveFolderContents(direc, newDestinationFolder);
            }
            // The non-recursive delete succeeds because every file and subfolder has already been
            // moved out.
            Directory.Delete(sourceFolder);
        }
    }
}
