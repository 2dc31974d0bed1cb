// Stand-in for the Evvinor contents manager's base view model: its event telling the podcast plug-in that contents were handed to it.
using System;

namespace Evvinor.Plugin.ContentsManagerLib
{
    public abstract class ContentsManagerBaseVM
    {
        // Raised by the host's contents manager, which the stand-in host has not: never raised here.
        public static event Action CallPodcastCompleted { add { } remove { } }
    }
}
