/*
 * Copies one episode's attributes from the first Episode child of a channel XML node into public
 * string fields. The fields stay empty strings when the node or that child is absent.
 * Podcast.OnReceivePluginMessage builds it from an Action/Channel node and passes it to the view.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evvinor.Plugin.Podcast
{
    public class PodcastServiceEpisodeInfo
    {
        /// <summary>
        /// Defaults to empty strings, so callers see "" rather than null when no Episode element
        /// exists.
        /// </summary>
        public string ServiceEpisodeTitle = string.Empty;
        public string ServiceEpisodeUrl = string.Empty;
        public string ServiceEpisodePubDate = string.Empty;
        public string ServiceEpisodeAuthor = string.Empty;
        public string ServiceEpisodeType = string.Empty;
        public string ServiceEpisodeDescription = string.Empty;
        public string ServiceEpisodeSubTitle = string.Empty;
        public string ServiceEpisodeDuration = string.Empty;
        public string ServiceEpisodeSummary = string.Empty;

        public PodcastServiceEpisodeInfo(System.Xml.XmlNode channelNode)
        {
            if (channelNode != null)
            {
                // Only the first Episode child is read; any later ones are ignored.
                System.Xml.XmlNode node = channelNode.SelectSingleNode("./Episode");
                if (node != null)
                {
                    System.Xml.XmlAttribute titlenode = node.Attributes["title"];
                    System.Xml.XmlAttribute urlnode = node.Attributes["url"];
                    System.Xml.XmlAttribute pubnode = node.Attributes["pubDate"];
                    System.Xml.XmlAttribute authornode = node.Attributes["author"];
                    System.Xml.XmlAttribute typenode = node.Attributes["type"];
                    System.Xml.XmlAttribute descriptionnode = node.Attributes["description"];
                    System.Xml.XmlAttribute subtitlenode = node.Attributes["subTitle"];
                    System.Xml.XmlAttribute durationnode = node.Attributes["duration"];
                    System.Xml.XmlAttribute summarynode = node.Attributes["summary"];

                    // Attribute lookup is case-sensitive ("pubDate", "subTitle"), and each of the
                    // nine attributes must be present because .Value is read on every one. Values
                    // are stored as raw strings without parsing.
                    this.ServiceEpisodeTitle = titlenode.Value;
                    this.ServiceEpisodeUrl = urlnode.Value;
                    this.ServiceEpisodePubDate = pubnode.Value;
                    this.ServiceEpisodeAuthor = authornode.Value;
                    this.ServiceEpisodeType = typenode.Value;
                    this.ServiceEpisodeDescription = descriptionnode.Value;
                    this.ServiceEpisodeSubTitle = subtitlenode.Value;
                    this.ServiceEpisodeDuration = durationnode.Value;
                    this.ServiceEpisodeSummary = summarynode.Value;
                }
            }
        }
    }

}
