/*
 * Removes the plugin for each requested Revit year from the per-user Addins folder by deleting its
 * .addin manifest and then its plugin folder, both named by the config. Missing items are logged
 * and skipped, so removing something that is not there still counts as success. Errors are logged
 * and collected per year while the loop continues, and Success is true only when no year added an
 * error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Installer.Models;
using Installer.Services.Interfaces;

namespace Installer.Services
{

    public class PluginUninstaller : IPluginUninstaller
    {
        private readonly ILogger _logger;
        private readonly Config _config;

        private string AddinFileName => _config.AddinFile;
        private string PluginFolderName => _config.FolderName;

        public PluginUninstaller(ILogger logger, Config config)
        {
            _logger = logger;
            _config = config;
        }

        public UninstallationResult UninstallPlugins(UninstallationRequest request)
        {
            var result = new UninstallationResult { Errors = new List<string>() };

            foreach (var revit in request.Targets)
            {
                // Same path rule as the installer: for year 2023 the folder is
                // ApplicationData\Autodesk\Revit\Addins\2023.
                string appDataAddinsFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Autodesk", "Revit", "Addins", revit.Year.ToString());

                _logger.LogInfo($"Удаление плагина для Revit {revit.Year} из директории {appDataAddinsFolder}");
                UninstallPluginFromDirectory(appDataAddinsFolder, revit.Year, result.Errors);
            }

            result.Success = result.Errors.Count == 0;
            return result;
        }

        private void UninstallPluginFromDirectory(string addinsFolder, int year, List<string> errors)
        {
            try
            {
                // Удаляем .addin файл
                string addinFilePath = Path.Combine(addinsFolder, AddinFileName);
                // If deleting the manifest throws, control goes to the catches below and the
                // plugin folder is left untouched for this year.
                if (File.Exists(addinFilePath))
                {
                    _logger.LogInfo($"Удаление файла: {addinFilePath}");
                    File.Delete(addinFilePath);
                }
                else
                {
                    _logger.LogInfo($"Файл {addinFilePath} не существует, пропускаем удаление");
                }

                // Удаляем папку с плагином
                string pluginFolderPath = Path.Combine(addinsFolder, PluginFolderName);
                if (Directory.Exists(pluginFolderPath))
                {
                    _logger.LogInfo($"Удаление директории: {pluginFolderPath}");
                    // Recursive delete removes the folder with everything in it; a file still in
                    // use makes it throw into the catches below.
                    Directory.Delete(pluginFolderPath, true);
                }
                else
                {
                    _logger.LogInfo($"Директория {pluginFolderPath} не существует, пропускаем удаление");
                }

                _logger.LogInfo($"Плагин для Revit {year} успешно удален");
            }
            catch (IOException ioEx) when (ioEx.HResult == unchecked((int)0x80070020))
            {
                // The HResult filter picks out the I/O failure this handler treats as files held
                // by another process; other IOExceptions fall to the next clause.
                _logger.LogError($"Файлы плагина для Revit {year} заняты другим процессом. Закройте Revit.", ioEx);
                errors.Add($"Файлы плагина для Revit {year} заняты другим процессом. Закройте Revit: {ioEx.Message}");
            }
            catch (IOException ioEx)
            {
                _logger.LogError($"Ошибка ввода-вывода при удалении плагина для Revit {year}", ioEx);
                errors.Add($"Ошибка ввода-вывода при удалении плагина для Revit {year}: {ioEx.Message}");
            }
            catch (UnauthorizedAccessException uaEx)
            {
                _logger.LogError($"Нет доступа для удаления плагина для Revit {year}", uaEx);
                errors.Add($"Нет доступа для удаления плагина для Revit {year}: {uaEx.Message}");
            }
            catch (Exception ex)
            {
                // Any other exception is also caught, so one failing year never stops the loop in
                // UninstallPlugins.
                _logger.LogError($"Неожиданная ошибка при удалении плагина для Revit {year}", ex);
                errors.Add($"Неожиданная ошибка при удалении плагина для Revit {year}: {ex.Message}");
            }
        }
    }
}
