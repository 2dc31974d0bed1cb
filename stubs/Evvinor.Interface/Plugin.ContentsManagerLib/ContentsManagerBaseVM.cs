// Stand-in for the Evvinor contents manager's base view model: tells the podcast plug-in when contents were handed to it.
using System;

namespace Evvinor.Plugin.ContentsManagerLib
{
    public abstract class ContentsManagerBaseVM
    {
        public static event Action CallPodcastCompleted;

        protected static void OnCallPodcastCompleted()
        {
            CallPodcastCompleted?.Invoke();
        }
    }
}
