/*
 * Holds the build type, date, count and version under a BuildInfo XML root, and formats them into
 * a one-line label. The parameterless constructor defaults to type NONE, the current time, build 1
 * and version "1.0".
 */
using System;

namespace BuildVersionInfo
{
    [System.Xml.Serialization.XmlRoot("BuildInfo")]
    public class BuildInfoDefinition
    {
        private const string defaultDateFormat = "yyyy/MM/dd HH:mm";

        public BuildInfoDefinition()
            : this(BuildInfoType.NONE, DateTime.Now, 1, "1.0")
        {
        }

        public BuildInfoDefinition(BuildInfoType buildType, DateTime dateTime, int buildCount, string buildVersion)
        {
            BuildType = buildType;
            BuildDate = dateTime;
            BuildCount = buildCount;
            BuildVersion = buildVersion;
        }

        public BuildInfoType BuildType { get; private set; }
        public DateTime BuildDate { get; private set; }
        public int BuildCount { get; private set; }
        public string BuildVersion { get; private set; }

        /// <summary>
        /// For example, a DEVELOPMENT build with version 1.0 and count 5 gives "DEVELOPMENT BUILD,
        /// version 1.0, build 5, " followed by the date in yyyy/MM/dd HH:mm.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} BUILD, version {1}, build {2}, {3}",
                BuildType,
                BuildVersion,
                BuildCount,
                BuildDate.ToString(defaultDateFormat));
        }
    }
}
