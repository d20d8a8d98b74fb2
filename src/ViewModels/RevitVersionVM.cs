/*
 * Wraps one RevitVersionInfo for display and derives button states from its installed and
 * installer plugin versions. Refresh must be called after Info changes, because these properties
 * are computed and raise no notifications themselves.
 */
using System;
using System.ComponentModel;
using Installer.Models;

namespace Installer.ViewModels
{
    public class RevitVersionVM : INotifyPropertyChanged
    {
        public RevitVersionInfo Info { get; set; }
        public string Name => $"Revit {Info.Year}";
        public bool Installed => !string.IsNullOrEmpty(Info.UserCurrentPluginVersion);
        /// <summary>
        /// The versions are compared as case-insensitive text, so "1.2" and "1.2.0" differ and
        /// enable update.
        /// </summary>
        public bool CanUpdate => Installed && !string.Equals(Info.UserCurrentPluginVersion, Info.InstallerPluginVersion, StringComparison.OrdinalIgnoreCase);
        public bool CanInstall => !Installed;
        public bool CanRemove => Installed;

        public void Refresh()
        {
            OnPropertyChanged(nameof(Installed));
            OnPropertyChanged(nameof(CanUpdate));
            OnPropertyChanged(nameof(CanInstall));
            OnPropertyChanged(nameof(CanRemove));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
