/*
 * Keeps the plug-in's user-scoped settings in the .NET application settings store, reached through
 * one shared, synchronized instance. CommonSettings forwards the confirmation flag to that
 * instance, so command code can read or change it without going through Settings itself. A value
 * set here changes in memory and reaches the user's configuration file only when Save is called on
 * Default.
 */
using System.Collections;
using System.Configuration;

namespace Evvinor.Plugin.Podcast.Properties
{
    /// <summary>
    /// The plug-in's user settings: the column layout of the channel and episode lists,
    /// and whether deleting asks for confirmation.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// serialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public ArrayList MainViewColumnHeaders
        {
            // Each indexer key must match its property's name, because the settings base registers
            // each setting under its property name and throws for a name it does not know.
            get { return (ArrayList)this["MainViewColumnHeaders"]; }
            set { this["MainViewColumnHeaders"] = value; }
        }

        [UserScopedSetting]
        public ArrayList MainViewColumnHeaderSize
        {
            get { return (ArrayList)this["MainViewColumnHeaderSize"]; }
            set { this["MainViewColumnHeaderSize"] = value; }
        }

        [UserScopedSetting]
        public ArrayList EpisodeViewColumnHeaders
        {
            get { return (ArrayList)this["EpisodeViewColumnHeaders"]; }
            set { this["EpisodeViewColumnHeaders"] = value; }
        }

        [UserScopedSetting]
        public ArrayList EpisodeViewColumnHeaderSize
        {
            get { return (ArrayList)this["EpisodeViewColumnHeaderSize"]; }
            set { this["EpisodeViewColumnHeaderSize"] = value; }
        }

        /// <summary>
        /// With DefaultSettingValue "False" the flag reads false until the user sets it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DoNotAskLater
        {
            get { return (bool)this["DoNotAskLater"]; }
            set { this["DoNotAskLater"] = value; }
        }
    }

    /// <summary>
    /// Settings shared by the plug-in's commands, kept in the user settings.
    /// </summary>
    public static class CommonSettings
    {
        public static bool DoNotAskLater
        {
            get { return Settings.Default.DoNotAskLater; }
            set { Settings.Default.DoNotAskLater = value; }
        }
    }
}
