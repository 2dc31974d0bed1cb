using System;
using System.IO;
using Evvinor.Host;
using Evvinor.Interface.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evvinor.Plugin.Podcast.Tests
{
    // The plug-in reaches the host through Podcast.Plugin; constructing Podcast itself needs WPF, so a plain PluginBase holds the host.
    internal class TestPlugin : PluginBase
    {
        public TestPlugin(IPluginHost host) : base(host) { }
    }

    internal static class TestHost
    {
        public static PluginHost Start(out string folder)
        {
            // A unique folder keeps one test's database and downloads from reaching another.
            folder = Path.Combine(Path.GetTempPath(), "podcast-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            PluginHost host = new PluginHost(Path.Combine(folder, "PodcastDB.xml"));
            ((EnvironVar)host.EnvironVar).DefaultPodcastFolder = Path.Combine(folder, "Podcast");
            // Podcast.Plugin is static and replaced on every Start, which is why the assembly runs
            // its tests one at a time.
            Podcast.Plugin = new TestPlugin(host);
            return host;
        }
    }
}
