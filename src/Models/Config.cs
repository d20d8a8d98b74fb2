namespace Installer.Models
{
    /// <summary>
    /// Settings for one plugin package. AddinFile, FolderName and SecondFolder are combined into
    /// paths, so none of them may be null.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Ветка репозитория плагина
        /// </summary>
        public string Branch { get; set; }

        /// <summary>
        /// Имя плагина
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Отображаемое имя плагина для пользователя
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Имя файла иконки (например "icon.ico")
        /// </summary>
        public string Icon { get; set; }
        public string AddinFile { get; set; }
        public string FolderName { get; set; }
        /// <summary>
        /// A companion folder is updated only where it already exists under the add-ins directory,
        /// from SecondBranch.
        /// </summary>
        public string SecondFolder { get; set; }
        public string SecondBranch { get; set; }
    }
}
