/*
 * Builds paths under the platform's persistent data folder and creates directories only when they
 * are absent.
 */
using System.IO;
using UnityEngine;

public static class IOUtils
    {
		private static string dataPath;

        public static string DataPath
        {
            get
            {
                // Built on first read and then cached; it always ends with the separator, so
                // callers append a relative name with no leading slash.
                if(dataPath == null)
                {
                    dataPath = Application.persistentDataPath + directorySeparator;
                }
                return dataPath;
            }
        }

        public static readonly string directorySeparator = "/";

        /// <summary>
        /// Returns its input unchanged, but every path passes through it before use.
        /// </summary>
        private static string FixPaths(string directory)
        {
            return directory;
        }

        public static void CreateDirectory(string directory)
        {
            directory = FixPaths(directory);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        public static void CreateDirectoryInDataPath(string directory)
        {
            // The argument is relative to the data path, e.g. "saves" becomes the data path
            // followed by "saves".
            directory = FixPaths(DataPath + directory);

            if (!Directory.Exists(directory))
            {
                CreateDirectory(directory);
            }
        }
    }
