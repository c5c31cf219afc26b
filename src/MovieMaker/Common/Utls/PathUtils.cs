/*
 * Paths of the Images, Config and TempFiles folders under the program's base folder, combined
 * again on each read; reading one does not create the folder.
 */
using System;
using System.IO;

namespace MovieMaker.Common.Utls
{
    /// <summary>
    /// Folders under the program's folder.
    /// </summary>
    public static class PathUtils
    {
        public static string ImagesAppPath => Path.Combine(AppContext.BaseDirectory, "Images");

        public static string ConfigAppPath => Path.Combine(AppContext.BaseDirectory, "Config");

        public static string TempFilesCachPath => Path.Combine(AppContext.BaseDirectory, "TempFiles");
    }
}
