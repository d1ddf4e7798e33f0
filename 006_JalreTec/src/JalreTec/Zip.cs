/*
 * Builds and reads zip archives. ZipFolderAs collects every file under a folder, names each entry
 * relative to that folder with forward slashes, derives folder entries from those names, and
 * writes the folder entries before the file entries. getFilesInZip lists entry names, and
 * getFileFromZip pulls one named entry out into a fresh temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace JalreTec
{
    public class Zip
    {
        /// <summary>
        /// Null passes through as null, and only backslashes change, so sub\a.txt becomes
        /// sub/a.txt.
        /// </summary>
        public static Func<string?, string?> useForwardSlashes = path => path?.Replace('\\', '/');

        /// <summary>
        /// Keeps the paths under root and strips root plus one separator. With root C:\data, or
        /// C:\data\ trimmed to length 7, C:\data\sub\a.txt becomes sub/a.txt. Each name is then
        /// paired by position with its disk path, and the pairs are sorted by name.
        /// </summary>
        public static Func<IEnumerable<string>?, string?, List<KeyValuePair<string, string>>?> prepareFileEntries =
            (diskFiles, root) =>
                diskFiles?.Where(f => f.StartsWith(root))
                    .Select(f => root == null ? f : f.Substring(root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1))
                    .Select(useForwardSlashes!)
                    .Zip(diskFiles, (zippath, diskpath) => new KeyValuePair<string, string>(zippath, diskpath))
                    .OrderBy(p => p.Key)
                    .ToList();

        /// <summary>
        /// Expands each file's folder into itself and every ancestor, each ending in a separator,
        /// so sub/deep/a.txt gives sub/ and sub/deep/. Files at the top level add no folder entry.
        /// </summary>
        public static Func<IEnumerable<string>?, List<string>?> prepareDirEntries = files =>
            files?.Select(f => Path.GetDirectoryName(f))
                .Distinct()
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .SelectMany(getSubFolders!)
                .Distinct()
                .Select(useForwardSlashes!)
                .OrderBy(x => x)
                .ToList();

        public static List<string> getFilesInZip(string zipFile)
        {
            List<string> files = new List<string>();
            using (var archive = ZipFile.OpenRead(zipFile))
            {
                foreach (var entry in archive.Entries)
                {
                    // Folder entries are listed too, as names ending in a slash.
                    files.Add(entry.FullName);
                }
            }

            return files;
        }

        /// <summary>
        /// Returns null when the entry is absent or any step throws. The file is written under its
        /// last name segment in a new random folder in the temp path, which is not removed here.
        /// </summary>
        public static FileInfo? getFileFromZip(string zipFile, string extractFile)
       {
            FileInfo? fileInfo = null;
            using (var archive = ZipFile.OpenRead(zipFile))
            {
                try
                {
                    var file = archive.GetEntry(extractFile);
                    if (file != null)
                    {
                        string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                        Directory.CreateDirectory(tempPath);
                        if (!tempPath.EndsWith(Path.DirectorySeparatorChar.ToString(),
                                StringComparison.Ordinal))
                        {
                            tempPath += Path.DirectorySeparatorChar;
                        }

                        string path = Path.GetFullPath(Path.Combine(tempPath, file.Name));
                        
                        file.ExtractToFile(path);
                        var tfi = new FileInfo(path);
                        if(tfi.Exists)
                            fileInfo = tfi;
                    }
                }
                catch (System.Exception)
                {
                    // ignored
                }
            }

            return fileInfo;
        }

        /// <summary>
        /// For a\b this yields a\ and then a\b\. Empty or whitespace input yields nothing.
        /// </summary>
        public static IEnumerable<string> getSubFolders(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
                yield break;
            var d = Path.DirectorySeparatorChar;
            string[] parts = filename.Split(d);
            for (var i = 0; i < parts.Length; i++)
            {
                yield return $"{string.Join(d.ToString(), parts.Take(i + 1))}{d}";
            }
        }

        public static void ZipFolderAs(string folderPath, string zipFilename)
        {
            string[] files = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);

            var entryPathsOnDisk = prepareFileEntries(files, folderPath);

            var dirsOnDisk = prepareDirEntries(from p in entryPathsOnDisk select p.Key);

            using (ZipArchive archive = ZipFile.Open(zipFilename, ZipArchiveMode.Create))
            {
                // ToList forces the lazy Select, so the folder entries are created, and they are
                // created before any file entry. A folder that holds no files gets no entry.
                dirsOnDisk.Select(archive.CreateEntry).ToList();

                entryPathsOnDisk.ForEach(p => { archive.CreateEntryFromFile(p.Value, p.Key); });
            }
        }
    }
}
