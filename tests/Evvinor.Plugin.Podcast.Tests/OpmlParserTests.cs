/*
 * Round-trips OPML through OpmlParser. A group holding two channels, plus one loose channel, are
 * written to a file and read back as one flat channel list in document order. A truncated file
 * reads as null. An OPML document served over HTTP by TestServer is read by its address, with
 * nested outlines included. Each file test gets its own temporary folder from TestHost.Start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Evvinor.Plugin.Podcast.Common;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    public class OpmlParserTests
    {
        private static PodcastChannelInfo Channel(string title, string url)
        {
            return new PodcastChannelInfo { Title = title, ChannelURL = url };
        }

        /// <summary>
        /// Joins each channel's URL and title into one string so a whole list, order included, can
        /// be compared in a single Assert.Equal.
        /// </summary>
        private static string[] Pairs(IList<PodcastChannelInfo> channels)
        {
            return channels.Select(c => c.ChannelURL + " " + c.Title).ToArray();
        }

        [Fact]
        public void ExportedGroupAndChannelAreImportedBack()
        {
            string folder;
            TestHost.Start(out folder);
            PodcastGroupInfo group = new PodcastGroupInfo { Name = "Daily" };
            group.ChildChannelList.Add(Channel("Morning Show", "http://example.org/morning.xml"));
            group.ChildChannelList.Add(Channel("Evening Show", "http://example.org/evening.xml"));
            string file = Path.Combine(folder, "channels.opml");

            Assert.True(OpmlParser.WriteOpmlFileFromLibraryAreaList(file,
                new List<LibraryAreaItem> { group, Channel("Weekly Talk", "http://example.net/weekly.rss") }));

            // The group is not returned as an item. Its two channels come first, flattened in the
            // order they were added, and the loose channel follows them.
            Assert.Equal(new[] { "http://example.org/morning.xml Morning Show", "http://example.org/evening.xml Evening Show",
                "http://example.net/weekly.rss Weekly Talk" }, Pairs(OpmlParser.GetChannelCollectionFromFile(file)));
        }

        [Fact]
        public void MalformedFileGivesNull()
        {
            string folder;
            TestHost.Start(out folder);
            string file = Path.Combine(folder, "broken.opml");
            // The outline element and the tags around it are never closed, so the XML cannot be
            // parsed; the parser reports this as null rather than as an empty list.
            File.WriteAllText(file, "<opml><body><outline text=\"A\" url=\"http://example.org/a.xml\"");
            Assert.Null(OpmlParser.GetChannelCollectionFromFile(file));
        }

        [Fact]
        public void ChannelsAreReadFromAnOpmlAddress()
        {
            string opml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><opml version=\"2.0\"><head><title>Subscriptions</title></head><body>"
                + "<outline title=\"Tech\"><outline type=\"rss\" title=\"Gadget Hour\" xmlUrl=\"http://example.org/gadget.xml\" htmlUrl=\"http://example.org/\"/></outline>"
                + "<outline type=\"rss\" title=\"Book Club\" xmlUrl=\"http://example.net/books.rss\"/></body></opml>";
            using (TestServer server = new TestServer("list.opml", Encoding.UTF8.GetBytes(opml)))
            {
                // The Tech outline has no xmlUrl and does not appear in the result. Its nested
                // child does, ahead of the top-level Book Club outline.
                IList<PodcastChannelInfo> channels = OpmlParser.GetChannelCollectionFromUrl(server.Url + "list.opml");
                Assert.Equal(new[] { "http://example.org/gadget.xml Gadget Hour", "http://example.net/books.rss Book Club" }, Pairs(channels));
                // The outline's htmlUrl attribute is read into the channel's Link.
                Assert.Equal("http://example.org/", channels[0].Link);
            }
        }
    }
}
