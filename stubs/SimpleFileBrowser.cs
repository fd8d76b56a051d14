// Stand-in for the SimpleFileBrowser asset (not the real thing): a console file dialog. It prints
// its title and the files of the start folder that pass the filters, then reads the chosen path
// from standard input; an empty line cancels.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public class Filter
        {
            public readonly string name;
            public readonly string[] extensions;

            public Filter(string name, params string[] extensions)
            {
                this.name = name;
                this.extensions = extensions;
            }
        }

        static Filter[] filters = new Filter[0];
        static bool showAllFiles = true;
        static string[] excludedExtensions = new string[0];

        public static bool Success { get; private set; }
        public static string Result { get; private set; }

        public static void SetFilters(bool showAllFilesFilter, params Filter[] newFilters)
        {
            showAllFiles = showAllFilesFilter;
            filters = newFilters;
        }

        /// <summary>
        /// Only reports whether some filter lists the extension; the asset also makes that filter
        /// the selected one.
        /// </summary>
        public static bool SetDefaultFilter(string defaultFilter) =>
            filters.Any(f => f.extensions.Contains(defaultFilter));

        public static void SetExcludedExtensions(params string[] excluded) { excludedExtensions = excluded; }

        /// <summary>
        /// Only checks that the folder exists and adds no link; the asset lists the folder among
        /// its dialog's quick links.
        /// </summary>
        public static bool AddQuickLink(string name, string path, Sprite icon) => Directory.Exists(path);

        public static IEnumerator WaitForLoadDialog(bool folderMode, string initialPath, string title, string loadButtonText)
        {
            Console.WriteLine("== " + title + " (" + initialPath + ") ==");
            if (Directory.Exists(initialPath))
            {
                foreach (string file in Directory.GetFiles(initialPath).OrderBy(f => f).Where(passes))
                {
                    Console.WriteLine("  " + Path.GetFileName(file));
                }
            }
            Console.WriteLine("path to " + loadButtonText + " (empty line cancels):");
            string line = Console.In.ReadLine()?.Trim();
            Success = !string.IsNullOrEmpty(line);
            Result = Success ? Path.GetFullPath(Path.Combine(initialPath, line)) : null;
            yield break;
        }

        static bool passes(string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            return !excludedExtensions.Contains(extension) && (showAllFiles || filters.Any(f => f.extensions.Contains(extension)));
        }
    }
}
