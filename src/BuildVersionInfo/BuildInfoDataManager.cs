/*
 * Reads and writes the build information XML kept in a BuildVersion folder under Unity's streaming
 * assets path. A lazily created private instance holds the folder path. The static LoadBuildInfo
 * and SaveBuildInfo route through it to Serializer's XML deserialize and serialize calls. When the
 * file is missing from a local path, the read step yields null bytes.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace BuildVersionInfo
{
    public class BuildInfoDataManager
    {
        private const string dataFolder = "BuildVersion";
        private const string fileName = "BuildVersion.xml";
        private string fileDirectory;

        private static BuildInfoDataManager instance;

        private BuildInfoDataManager()
        {
            fileDirectory = UnityEngine.Application.streamingAssetsPath + "/" + dataFolder;
        }

        private static BuildInfoDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BuildInfoDataManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Reads the build version data / information from the streaming assets folder.
        /// </summary>
        public static BuildInfoDefinition LoadBuildInfo()
        {
            return Instance.loadBuildData();
        }
        private BuildInfoDefinition loadBuildData()
        {
            byte[] data = ReadStreamingAssetsPath();
            return Serializer.DeserializeXML<BuildInfoDefinition>(data);
        }

        private byte[] ReadStreamingAssetsPath()
        {
            // A path containing a URL scheme, as streaming assets have inside an Android package,
            // cannot be opened with File, so it is fetched through WWW instead.
            if (fileDirectory.Contains("://"))
            {
                string  path = fileDirectory + "/" + fileName;
                UnityEngine.WWW www = new UnityEngine.WWW(path);

                // This spins until the download finishes and blocks the calling thread, so the
                // method can return the bytes synchronously.
                do
                {
                    // do nothing
                }
                while (!www.isDone);

                return www.bytes;
            }
            else
            {
                string path = fileDirectory + "/" + fileName;

                if (File.Exists(path))
                {
                    return File.ReadAllBytes(path);
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the build information and saves it to the streaming assets folder.
        /// </summary>
        public static void SaveBuildInfo(BuildInfoDefinition buildInfo)
        {
            Instance.saveBuildData(buildInfo);
        }

        private void saveBuildData(BuildInfoDefinition buildInfo)
        {
            byte[] data = Serializer.SerializeXML(buildInfo);

            // The folder is created on first save so WriteAllBytes has a directory to write into;
            // an existing file is overwritten.
            if (!Directory.Exists(fileDirectory))
            {
                Directory.CreateDirectory(fileDirectory);
            }

            File.WriteAllBytes(fileDirectory + "/" + fileName, data);
        }
    }
}
