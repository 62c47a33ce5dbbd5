using System.IO;
using System.Windows.Forms;

namespace ToMapEditor.Tools
{
    public static class PathManager
    {
        public static readonly string ExePath;
        public static readonly string ContentPath;


        /// <summary>
        /// Paths are built from the executable's folder, so they do not depend on the working
        /// directory.
        /// </summary>
        static PathManager()
        {
            ContentPath = "Content";
            ExePath = Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// get content path
        /// </summary>
        /// <param name="file">source content path</param>
        /// <returns>final content path</returns>
        public static string GetContentPath(string file)
        {
            // A file "a.png" becomes <exe folder>\Content\a.png.
            string Location = GetAppPath(Path.Combine(ContentPath, file));
            return Location;
        }


        /// <summary>
        /// Reads the current execution path.
        /// </summary>
        /// <param name="file">source file path</param>
        /// <returns>final file path</returns>
        public static string GetAppPath(string file)
        {
            // If file is already absolute, Path.Combine returns it unchanged and ExePath is
            // ignored.
            string Location = Path.Combine(ExePath, file.Replace('\\', Path.DirectorySeparatorChar));
            return Location;
        }
    }
}
