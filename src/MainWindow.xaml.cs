/*
 * Hosts the installer's single window: it creates an InstallerModel, takes the window icon and
 * title from it, and binds the view to itself. Install, update and delete clicks each find the
 * RevitVersionVM behind the button and call the model with its Info. They then refresh that row's
 * flags and report either success or the exception message in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Installer.Models;
using Installer.ViewModels;

namespace Installer
{
    public partial class MainWindow : Window
    {
        public InstallerModel Model { get; set; }

        /// <summary>
        /// Any exception during setup, from InitializeComponent or from the model, is shown and
        /// swallowed, so the window is still created with whatever was assigned before the throw.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                Model = new InstallerModel();
                var icon = Model.GetIcon();
                // When GetIcon returns null the default icon stays; otherwise the icon handle is
                // converted to a WPF image at full size, without cropping.
                if (icon != null)
                    Icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                Title = "Установка плагина " + Model.AppName;
                DataContext = this;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void OnUpdateClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null) return;
            // The clicked button's DataContext must be a RevitVersionVM; any other sender or
            // context makes the click do nothing.
            var vm = btn.DataContext as RevitVersionVM;
            if (vm == null) return;
            try
            {
                Model.LoadVersion(vm.Info);
                // Refresh re-raises the row's computed flags so its buttons follow Info as it
                // stands after the model call; the version in the message is also read after that
                // call.
                vm.Refresh();
                MessageBox.Show("Плагин для " + vm.Name + " успешно обновлен до версии:  " + vm.Info.UserCurrentPluginVersion, "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка при обновлении плагина: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null) return;
            var vm = btn.DataContext as RevitVersionVM;
            if (vm == null) return;
            try
            {
                Model.Uninstall(vm.Info);
                vm.Refresh();
                MessageBox.Show("Плагин успешно удален", "Удаление", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка при удалении плагина: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnInstallClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null) return;
            var vm = btn.DataContext as RevitVersionVM;
            if (vm == null) return;
            try
            {
                // Install goes through the same LoadVersion call as update; the two handlers
                // differ only in their messages.
                Model.LoadVersion(vm.Info);
                vm.Refresh();
                MessageBox.Show($"Установка плагина для {vm.Name} версии: {vm.Info.UserCurrentPluginVersion} успешна", "Установка", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка при установке плагина: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
