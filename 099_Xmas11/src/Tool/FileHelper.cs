using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xmas11.Tool
{
    public static class FileHelper
    {
        /// <summary>
        /// The files of one folder (not its subfolders) that match the pattern; an empty list when
        /// the folder does not exist.
        /// </summary>
        public static List<string> GetFiles(string directory, string searchPattern)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return new List<string>();
            }
            return Directory.GetFiles(directory, searchPattern, SearchOption.TopDirectoryOnly).ToList();
        }
    }
}
