/*
 * Converts between OPML outline documents and podcast channel objects. Writing builds an
 * XmlDocument with a head and a body, then saves it to a path. Groups become outline elements that
 * hold one child outline per channel, and plain channels become top-level outlines. Reading loads
 * a document from a URL or a file, finds the opml root and its body, and walks outline elements
 * recursively. This flattens any nesting into one channel list. Public methods catch every
 * exception: the writer returns false, and the readers return null rather than throwing.
 */
#region Namespace
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

using Evvinor.Plugin.Podcast.ViewModel;
#endregion

namespace Evvinor.Plugin.Podcast.Common
{

    public class OpmlParser
    {
        #region Creating Opml
		private static string opmlRootNodeName = "opml";
		private static string opmlBodyNodeName = "body";
		private static string opmlChannelNodeName = "outline";

        /// <summary>
        /// Returns true only when the document was built and saved without any exception. Any
        /// failure, such as a bad path or a null list or item property, yields false. Items that
        /// are neither a group nor a channel are skipped silently.
        /// </summary>
        public static bool WriteOpmlFileFromLibraryAreaList(string filePath, IList<LibraryAreaItem> libraryAreaList)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement rootNode = doc.CreateElement(opmlRootNodeName);

                XmlElement headNode = doc.CreateElement("head");
                XmlElement titleNode = doc.CreateElement("title");
                // The head title is set to the full file path.
                titleNode.InnerText = filePath;
                headNode.AppendChild(titleNode);

                XmlElement ownerNode = doc.CreateElement("ownerName");
                ownerNode.InnerText = "Evvinor";
                headNode.AppendChild(ownerNode);

                XmlElement createdDate = doc.CreateElement("dateCreated");
                createdDate.InnerText = PodcastUtil.GetGMTStringFromLocalDateTime(DateTime.Now);
                headNode.AppendChild(createdDate);

                rootNode.AppendChild(headNode);

                XmlElement bodyNode = doc.CreateElement(opmlBodyNodeName);
                // Group outlines get a created time of now, while channel outlines use each
                // channel's LastBuildDate. A group with no channels is still written as an empty
                // outline.
                foreach (LibraryAreaItem item in libraryAreaList)
                {
                    if (item is PodcastGroupInfo)
                    {
                        PodcastGroupInfo groupItem = (PodcastGroupInfo)item;
                        XmlElement groupElement = doc.CreateElement(opmlChannelNodeName);
                        groupElement.SetAttribute("text", groupItem.Name);
                        groupElement.SetAttribute("created", PodcastUtil.GetGMTStringFromLocalDateTime(DateTime.Now));
                        foreach (PodcastChannelInfo channel in groupItem.ChildChannelList)
                        {
                            groupElement.AppendChild(CreateOpmlNodeFromChannelInfo(doc, channel));
                        }
                        bodyNode.AppendChild(groupElement);
                    }
                    else if (item is PodcastChannelInfo)
                    {
                        PodcastChannelInfo channelItem = (PodcastChannelInfo)item;
                        bodyNode.AppendChild(CreateOpmlNodeFromChannelInfo(doc, channelItem));
                    }
                }
                rootNode.AppendChild(bodyNode);

                // The declaration is appended before the root because XmlDocument requires it to
                // be its first node.
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-16", null));
                doc.AppendChild(rootNode);
                doc.Save(filePath);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the feed address under the attribute name url. The reader accepts url as well as
        /// xmlUrl, so a file written here reads back into the same channels.
        /// </summary>
        private static System.Xml.XmlNode CreateOpmlNodeFromChannelInfo(XmlDocument doc, PodcastChannelInfo channelInfo)
        {
            XmlElement channelElement = doc.CreateElement(opmlChannelNodeName);
            channelElement.SetAttribute("text", channelInfo.Title);
            channelElement.SetAttribute("created", PodcastUtil.GetGMTStringFromLocalDateTime(channelInfo.LastBuildDate));
            channelElement.SetAttribute("type", "rss");
            channelElement.SetAttribute("url", channelInfo.ChannelURL); //rss feed address

            return channelElement;
        }
        #endregion

        #region Parsing Opml node

        /// <summary>
        /// Only a node carrying xmlUrl or url yields a channel. Its child outline elements are then
        /// read recursively, so a group outline with no URL contributes only its channels. For
        /// example, an outline with text News wrapping two url outlines produces two channels and
        /// no group.
        /// </summary>
        private static IList<PodcastChannelInfo> GetChannelCollectionFromOpmlNode(XmlNode opmlNode)
        {
            List<PodcastChannelInfo> channelCollection = new List<PodcastChannelInfo>();
            if (opmlNode.Attributes["xmlUrl"] != null || opmlNode.Attributes["url"] != null)
            {
                PodcastChannelInfo channelInfo = new PodcastChannelInfo();

                if (opmlNode.Attributes["xmlUrl"] != null)
                {
                    channelInfo.ChannelURL = opmlNode.Attributes["xmlUrl"].Value;
                }
                // Checked after xmlUrl, so when a node has both attributes, url wins.
                if (opmlNode.Attributes["url"] != null)
                {
                    channelInfo.ChannelURL = opmlNode.Attributes["url"].Value;
                }
                if (opmlNode.Attributes["title"] != null)
                {
                    channelInfo.Title = opmlNode.Attributes["title"].Value;
                }
                // Likewise, text overrides title when both are present.
                if (opmlNode.Attributes["text"] != null)
                {
                    channelInfo.Title = opmlNode.Attributes["text"].Value;
                }
                if (opmlNode.Attributes["htmlUrl"] != null)
                {
                    channelInfo.Link = opmlNode.Attributes["htmlUrl"].Value;
                }
                channelCollection.Add(channelInfo);
            }

            foreach (XmlNode node in opmlNode.ChildNodes)
            {
                if (node.Name == opmlChannelNodeName)
                {
                    channelCollection.AddRange(GetChannelCollectionFromOpmlNode(node));
                }
            }

            return channelCollection;
        }

        /// <summary>
        /// Fetches the document with an HTTP GET, giving both the request and the stream read a
        /// 10000 ms timeout, and decodes the body as UTF-8. Any failure returns null, including
        /// network errors, a status GetResponse treats as an error, or malformed XML. A successful
        /// parse with no channels returns an empty list instead.
        /// </summary>
        public static IList<PodcastChannelInfo> GetChannelCollectionFromUrl(string opmlUrl)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(opmlUrl);
                request.Timeout = 10000;
                request.Method = "GET";
                request.UserAgent = "QUAVILOR_EVVINOR";
                string readedString;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Stream s = response.GetResponseStream();
                    s.ReadTimeout = 10000;
                    StreamReader reader = new StreamReader(s, Encoding.UTF8);
                    readedString = reader.ReadToEnd();
                }

                XmlDocument doc = new XmlDocument();
                // Setting the resolver to null stops external resources in the document from being
                // fetched during load.
                doc.XmlResolver = null;
                // An empty body leaves the document with no nodes. The helper then finds no opml
                // root and returns an empty list rather than null.
                if(readedString.Length>0)
                {
                    doc.LoadXml(readedString);
                }
                return GetChannelCollectionFromOpmlXML(doc);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads from a local path with the same resolver setting. A missing file or malformed XML
        /// returns null.
        /// </summary>
        public static IList<PodcastChannelInfo> GetChannelCollectionFromFile(string filePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filePath);
                return GetChannelCollectionFromOpmlXML(doc);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the first top-level node named opml, so the XML declaration node is skipped, and
        /// then the first child named body. A missing root or body gives an empty list rather than
        /// null. Name matching is exact and case-sensitive.
        /// </summary>
        private static IList<PodcastChannelInfo> GetChannelCollectionFromOpmlXML(XmlDocument opmlDoc)
        {
            List<PodcastChannelInfo> channelList = new List<PodcastChannelInfo>();
            try
            {
                XmlNode bodyNode = null;
                XmlNode rootNode = null;
                for (int i = 0; i < opmlDoc.ChildNodes.Count; i++)
                {
                    if (opmlDoc.ChildNodes[i].Name == opmlRootNodeName)
                    {
                        rootNode = opmlDoc.ChildNodes[i];
                        break;
                    }
                }
                if (rootNode != null)
                {
                    for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                    {
                        if (rootNode.ChildNodes[i].Name == opmlBodyNodeName)
                        {
                            bodyNode = rootNode.ChildNodes[i];
                            break;
                        }
                    }
                    if (bodyNode != null)
                    {
                        foreach (XmlNode opmlNode in bodyNode.ChildNodes)
                        {
                            if (opmlNode.Name == opmlChannelNodeName)
                            {
                                channelList.AddRange(GetChannelCollectionFromOpmlNode(opmlNode));
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return null;
            }
            return channelList;
        }   
        #endregion
    }
}
