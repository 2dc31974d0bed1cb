// Stand-in for the Evvinor host's environment settings: the podcast folder, under the user's documents unless set.
using System;
using System.IO;
using Evvinor.Interface.Util;

namespace Evvinor.Host
{
    public class EnvironVar : IEnvironVar
    {
        public EnvironVar()
        {
            DefaultPodcastFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Samsung", "Evvinor", "Podcast");
        }

        public string DefaultPodcastFolder { get; set; }
    }
}
