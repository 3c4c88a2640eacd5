using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using K4os.Hash.xxHash;

namespace VenUtils
{
    /// <summary>
    /// File and path helpers used when a model is saved and when data files are named relative
    /// to the model folder.
    /// </summary>
    public static class FileUtils
    {
        // Characters Windows forbids in a file name; model folders are shared between systems,
        // so these are replaced on every platform.
        private static readonly HashSet<char> InvalidFileNameChars = new HashSet<char>(
            "\"<>|:*?\\/".Concat(Enumerable.Range(0, 32).Select(i => (char)i))
                .Concat(Path.GetInvalidFileNameChars()));

        /// <summary>
        /// Deletes every file directly in the directory whose extension (given with or without
        /// the dot) is the given one, ignoring case. A missing directory is left alone.
        /// </summary>
        public static void DeleteFilesOfType(string dirPath, string extension)
        {
            if (!Directory.Exists(dirPath))
                return;
            string ext = "." + extension.TrimStart('.');
            foreach (string file in Directory.GetFiles(dirPath))
            {
                if (string.Equals(Path.GetExtension(file), ext, StringComparison.OrdinalIgnoreCase))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// Copies the files of a folder into another, made if missing, overwriting files of the
        /// same name; with copySubDirs, the subfolders too.
        /// </summary>
        public static void DirectoryCopy(string sourceDirPath, string destDirPath, bool copySubDirs)
        {
            Directory.CreateDirectory(destDirPath);
            foreach (var file in Directory.GetFiles(sourceDirPath))
                File.Copy(file, Path.Combine(destDirPath, Path.GetFileName(file)), true);
            if (copySubDirs)
                foreach (var dir in Directory.GetDirectories(sourceDirPath))
                    DirectoryCopy(dir, Path.Combine(destDirPath, Path.GetFileName(dir)), true);
        }

        /// <summary>
        /// Returns the name with every character that is not allowed in a file name replaced
        /// by '_'; an empty name gives "_".
        /// </summary>
        public static string StringToValidFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "_";
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (InvalidFileNameChars.Contains(chars[i]))
                    chars[i] = '_';
            }
            return new string(chars);
        }

        /// <summary>
        /// Returns the path itself when no file exists there, otherwise the first free path
        /// "name_1.ext", "name_2.ext", ... in the same directory.
        /// </summary>
        public static string FilePathToUniqueFilePath(string filePath)
        {
            if (!File.Exists(filePath))
                return filePath;
            int lastSeparator = Math.Max(filePath.LastIndexOf('/'), filePath.LastIndexOf('\\'));
            int dot = filePath.LastIndexOf('.');
            string stem = dot > lastSeparator ? filePath.Substring(0, dot) : filePath;
            string ext = dot > lastSeparator ? filePath.Substring(dot) : string.Empty;
            return StringUtils.CreateUniqueName(stem + "_", candidate => !File.Exists(candidate + ext)) + ext;
        }

        /// <summary>
        /// Returns the path of the file relative to the base directory in the stored form
        /// ".\Data\file.xlsx" or "..\Other\file.xlsx" (backslash separators, names compared
        /// ignoring case). A path that is already relative, or on another root, is returned as
        /// it is.
        /// </summary>
        public static string GetRelativePath(this string filePath, string baseDirPath)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(baseDirPath) || !IsRooted(filePath))
                return filePath;
            string[] fileParts = SplitPath(filePath);
            string[] baseParts = SplitPath(baseDirPath);
            int common = 0;
            while (common < fileParts.Length && common < baseParts.Length
                   && string.Equals(fileParts[common], baseParts[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }
            if (common == 0)
                return filePath;
            var parts = new List<string>();
            if (common == baseParts.Length)
                parts.Add(".");
            for (int i = common; i < baseParts.Length; i++)
                parts.Add("..");
            for (int i = common; i < fileParts.Length; i++)
                parts.Add(fileParts[i]);
            return string.Join("\\", parts);
        }

        /// <summary>
        /// The path when it is an existing directory, else its nearest existing parent; null when
        /// none exists.
        /// </summary>
        public static string ExistingDirOrParent(this string path)
        {
            while (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                path = Path.GetDirectoryName(path);
            return string.IsNullOrEmpty(path) ? null : path;
        }

        /// <summary>
        /// The full path of a file stored relative to the base directory (as GetRelativePath gives
        /// it); a rooted path is returned as it is.
        /// </summary>
        public static string GetAbsolutePath(string filePath, string baseDirPath)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(baseDirPath) || IsRooted(filePath))
                return filePath;
            return Path.GetFullPath(Path.Combine(baseDirPath, filePath.Replace('\\', Path.DirectorySeparatorChar)));
        }

        private static bool IsRooted(string path)
        {
            return path.StartsWith("/") || path.StartsWith("\\") || (path.Length >= 2 && path[1] == ':');
        }

        private static string[] SplitPath(string path)
        {
            return path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(part => part != ".")
                .ToArray();
        }

        /// <summary>
        /// The 64-bit xxHash of the file's bytes as 16 hex digits, so an unchanged file gives the
        /// same text; for a missing file, the hash of its path (UTF-8), so two missing files
        /// still differ.
        /// </summary>
        public static string GetXxHash(string filePath)
        {
            byte[] bytes = File.Exists(filePath) ? File.ReadAllBytes(filePath) : System.Text.Encoding.UTF8.GetBytes(filePath ?? string.Empty);
            return XXH64.DigestOf(bytes).ToString("x16");
        }

        /// <summary>
        /// The file name with the current local time put before its extension:
        /// "results.vsrp" gives "results_20240305140709.vsrp".
        /// </summary>
        public static string AppendTimeStamp(string fileName)
        {
            return Path.GetFileNameWithoutExtension(fileName) + "_" + StringUtils.DateTimeToAsciiNumericString(DateTime.Now)
                   + Path.GetExtension(fileName);
        }
    }
}
