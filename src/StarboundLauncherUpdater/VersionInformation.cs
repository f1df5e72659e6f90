/*
 * Holds the update API's JSON reply; the updater compares its version with the installed one
 * before downloading.
 */
namespace StarboundLauncherUpdater
{
    public class VersionInformation
    {
        public string version;
        /// <summary>
        /// Archive name, saved and unpacked in the updater's own folder.
        /// </summary>
        public string file;
        public string download;
    }
}
