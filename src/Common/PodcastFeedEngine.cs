/*
 * Downloads an RSS or RDF podcast feed over HTTP on a background thread and parses it into a new
 * PodcastChannelInfo whose items each carry a media enclosure. AsyncFeedRss runs one worker at a
 * time, guarded by InUpdateProcess and a lock on the standby list, and queues requests that arrive
 * while a worker runs. FeedRssThreadCore records the outcome as an UpdateResult on the
 * PodcastFeedTask. ReturnBackTask raises the task's Completed event on the WPF dispatcher and then
 * runs the next queued task on the same worker thread. GetPostItem turns each item element into a
 * post and rejects items without a usable enclosure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using Evvinor.Plugin.Podcast.Commands;

namespace Evvinor.Plugin.Podcast.Common
{
	/// <summary>
	/// Carries one feed request and its result: the caller sets Url and the channel being
	/// refreshed, the engine fills IsSuccess and ChannelInfo, and CallCompleted reports back.
	/// </summary>
	public class PodcastFeedTask
	{
		public UpdateResult IsSuccess { get; set; }

		public PodcastChannelInfo ChannelInfo { get; set; }

		public bool IsCheckPublishDate { get; private set; }

		/// <summary>
		/// The channel passed to the constructor; the engine flags it with InUpdateProcess while
		/// fetching, whereas ChannelInfo receives the freshly parsed channel.
		/// </summary>
		private PodcastChannelInfo _oldChannelInfo;
		public PodcastChannelInfo OldChannelInfo
		{
			get { return _oldChannelInfo; }
		}

		public string Url { get; set; }

		public event FeedComplete Completed;

		public PodcastCommandArgs CallbackArgs { get; set; }

		public PodcastFeedTask(PodcastChannelInfo channelInfo, bool isCheckPublishDate)
		{
			_oldChannelInfo = channelInfo;
			IsCheckPublishDate = isCheckPublishDate;
		}

		public void CallCompleted()
		{
			if (Completed != null)
			{
				// The task is both sender and event argument; the engine calls this through the
				// dispatcher, so handlers run on the UI thread.
				Completed(this, this);
			}
		}
	}

	public class PodcastFeedEngine : INotifyPropertyChanged
	{
		#region Property
		/// <summary>
		/// Compared with XmlNode.Name, which includes any prefix, so the RDF root matches only when
		/// the feed uses exactly the rdf prefix.
		/// </summary>
		private string _channelNodeName = "channel";
		private string _rdfRootNodeName = "rdf:RDF";
		private string _rssRootNodeName = "rss";
		#endregion

		#region Variable
		/// <summary>
		/// Flag bits for InternetGetConnectedState; IsNetworkAvailable reads only the function's
		/// return value, not these flags.
		/// </summary>
		[Flags]
		private enum InternetConnectionState
		{
			INTERNET_CONNECTION_MODEM = 0x1,
			INTERNET_CONNECTION_LAN = 0x2,
			INTERNET_CONNECTION_PROXY = 0x4,
			INTERNET_RAS_INSTALLED = 0x10,
			INTERNET_CONNECTION_OFFLINE = 0x20,
			INTERNET_CONNECTION_CONFIGURED = 0x40,
		}

		/// <summary>
		/// Tasks waiting while a worker is busy, taken first-in first-out; the list is also the
		/// lock object for the queueing code's checks and changes of InUpdateProcess.
		/// </summary>
		private List<PodcastFeedTask> _standbyFeedTask = new List<PodcastFeedTask>();

		public event PropertyChangedEventHandler PropertyChanged;

		[DllImport("WININET", EntryPoint = "InternetGetConnectedState", CharSet = CharSet.Auto)]
		private static extern bool InternetGetConnectedState(ref InternetConnectionState lpdwFlags, int dwReserved);
		#endregion

		protected void NotifyPropertyChanged(String strProperty)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
		}

		/// <summary>
		/// Raises PropertyChanged on whichever thread sets it, which may be the worker rather than
		/// the UI thread.
		/// </summary>
		private bool _inUpdateProcess = false;
		public bool InUpdateProcess
		{
			get
			{
				return _inUpdateProcess;
			}
			set
			{
				_inUpdateProcess = value;
				this.NotifyPropertyChanged("InUpdateProcess");
			}
		}

		/// <summary>
		/// Checks and sets InUpdateProcess under the same lock, so two callers cannot both start a
		/// worker; a second caller's task is appended to the standby list instead.
		/// </summary>
		public void AsyncFeedRss(PodcastFeedTask feedTask)
		{
			lock (this._standbyFeedTask)
			{
				if (InUpdateProcess == false)
				{
					InUpdateProcess = true;
					Thread t = new Thread(new ParameterizedThreadStart(FeedRssThread));
					// A background thread, so a pending download does not keep the process alive
					// on exit.
					t.IsBackground = true;
					t.Start(feedTask);
				}
				else
				{
					this._standbyFeedTask.Add(feedTask);
				}
			}
		}

		/// <summary>
		/// Worker entry point: the task's completion path already drains queued tasks, and the busy
		/// flag is cleared only after that finishes.
		/// </summary>
		private void FeedRssThread(Object obj)
		{
			PodcastFeedTask feedTask = obj as PodcastFeedTask;
			if (feedTask == null)
			{
				this.InUpdateProcess = false;
				return;
			}

			this.FeedRssThreadCore(feedTask);

			lock (this._standbyFeedTask)
			{
				this.InUpdateProcess = false;
				// a task queued after the last look at the list is started here
				if (this._standbyFeedTask.Count > 0)
				{
					feedTask = this._standbyFeedTask[0];
					this._standbyFeedTask.Remove(feedTask);
					// This runs while holding the lock, but Monitor locks are reentrant, so
					// AsyncFeedRss sees InUpdateProcess false and starts a fresh worker for the
					// dequeued task.
					this.AsyncFeedRss(feedTask);
				}
			}
		}

		public bool IsNetworkAvailable()
		{
			InternetConnectionState connectionState = (InternetConnectionState)0;
			// Only the boolean result is used; the flags written back are ignored.
			return InternetGetConnectedState(ref connectionState, 0);
		}

		/// <summary>
		/// Posts completion to the UI thread without waiting, then takes the first queued task, if
		/// any, and processes it synchronously on this worker. Because the handled exits of
		/// FeedRssThreadCore end here, a queue of three tasks runs as three nested calls on one
		/// thread, with InUpdateProcess staying true throughout.
		/// </summary>
		private void ReturnBackTask(PodcastFeedTask task)
		{
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { task.CallCompleted(); }));

			PodcastFeedTask feedTask = null;
			// The lock is released before the next task runs, so AsyncFeedRss can keep queueing
			// meanwhile.
			lock (this._standbyFeedTask)
			{
				if (this._standbyFeedTask.Count > 0)
				{
					feedTask = this._standbyFeedTask[0];
					this._standbyFeedTask.Remove(feedTask);
				}
			}
			if (feedTask != null)
			{
				this.FeedRssThreadCore(feedTask);
			}
		}

		private void FeedRssThreadCore(PodcastFeedTask feedTask)
		{
			// With no connection the request is not attempted, and the task is reported as
			// NetworkError.
			if (this.IsNetworkAvailable() == false)
			{
				Podcast.Plugin.PluginHost.EvvinorLogger.Log("[KOR21727] Network in not Available");
				feedTask.IsSuccess = UpdateResult.NetworkError;
				this.ReturnBackTask(feedTask);
				return;
			}

			if (feedTask.OldChannelInfo != null)
			{
				feedTask.OldChannelInfo.InUpdateProcess = true;
			}

			try
			{
				PodcastChannelInfo channelInfo = new PodcastChannelInfo();

				channelInfo.ChannelItemCollection = new ObservableCollection<PodcastPostItem>();

				RSSMode rssMode = RSSMode.RSS;

				string rssXml;
				try
				{
					// Thirty seconds, applied both to obtaining the response and to each read from
					// the response stream.
					int timeout = 30000;
					HttpWebRequest myRequest;
					myRequest = (HttpWebRequest)WebRequest.Create(feedTask.Url);
					Podcast.Plugin.PluginHost.EvvinorLogger.Log("WebRequest Create");
					myRequest.Timeout = timeout;
					myRequest.Method = "GET";
					myRequest.UserAgent = "QUAVILOR_EVVINOR";

					using (HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse())
					{
						Stream myStream;
						myStream = myResponse.GetResponseStream();
						StreamReader myStreamReader;
						Podcast.Plugin.PluginHost.EvvinorLogger.Log("WebRequest GetResponse");
						myStream.ReadTimeout = timeout;
						// The body is decoded as UTF-8 whatever charset the server declares.
						myStreamReader = new StreamReader(myStream, Encoding.UTF8);
						rssXml = myStreamReader.ReadToEnd();
					}
					Podcast.Plugin.PluginHost.EvvinorLogger.Log(string.Format("XML Stream Read"));
				}
				catch (WebException ex)
				{
					Podcast.Plugin.PluginHost.EvvinorLogger.Log(string.Format("[KOR21727] WebException - {0}", ex.Status.ToString()));
					// A timeout maps to NetworkError, while a failed name lookup maps to Fail.
					if (ex.Status == WebExceptionStatus.Timeout)
					{
						feedTask.IsSuccess = UpdateResult.NetworkError;
						this.ReturnBackTask(feedTask);
					}
					else if (ex.Status == WebExceptionStatus.NameResolutionFailure)
					{
						feedTask.IsSuccess = UpdateResult.Fail;
						this.ReturnBackTask(feedTask);
					}
					else
					{
						// Without an HTTP response the error is a transport failure and maps to
						// Fail; among HTTP statuses only 502, 504 and 408 count as NetworkError,
						// and any other status is Fail.
						HttpWebResponse response = ex.Response as HttpWebResponse;

						if (response == null)
						{
							feedTask.IsSuccess = UpdateResult.Fail;
							this.ReturnBackTask(feedTask);
						}
						else if (response.StatusCode == HttpStatusCode.BadGateway ||
								 response.StatusCode == HttpStatusCode.GatewayTimeout ||
								 response.StatusCode == HttpStatusCode.RequestTimeout
						  )
						{
							feedTask.IsSuccess = UpdateResult.NetworkError;
							this.ReturnBackTask(feedTask);
						}
						else
						{
							feedTask.IsSuccess = UpdateResult.Fail;
							this.ReturnBackTask(feedTask);
						}
					}
					return;
				}
				catch (Exception ex)
				{
					Podcast.Plugin.PluginHost.EvvinorLogger.Log(string.Format("[KOR21727] Exception - {0}", ex.Message));
					feedTask.IsSuccess = UpdateResult.Fail;
					this.ReturnBackTask(feedTask);
					return;
				}

				XmlDocument xmlDoc;
				bool isPodcast = false;
				// An empty body skips parsing, leaves isPodcast false, and the task ends as
				// NotPodcast with an empty channel.
				if (rssXml.Length > 0)
				{
					try
					{
						xmlDoc = new XmlDocument();
						// With no resolver, DTDs or external entities named in the feed are not
						// downloaded.
						xmlDoc.XmlResolver = null;
						xmlDoc.LoadXml(rssXml);
						Podcast.Plugin.PluginHost.EvvinorLogger.Log(string.Format("LoadXML"));
						XmlNode rootNode = null;
						// Scans the document's top-level nodes, which can include the XML
						// declaration and comments; an rss element stops the scan, but an rdf:RDF
						// match keeps scanning, so a later non-empty rss node would still win.
						for (int i = 0; i < xmlDoc.ChildNodes.Count; i++)
						{
							if (xmlDoc.ChildNodes[i].Name == _rssRootNodeName && xmlDoc.ChildNodes[i].ChildNodes.Count > 0)
							{
								rootNode = xmlDoc.ChildNodes[i];
								rssMode = RSSMode.RSS;
								break;
							}
							else if (xmlDoc.ChildNodes[i].Name == _rdfRootNodeName && xmlDoc.ChildNodes[i].ChildNodes.Count > 0)
							{
								rootNode = xmlDoc.ChildNodes[i];
								rssMode = RSSMode.RDF;
							}
						}

						if (rootNode != null)
						{
							XmlNode channelNode = null;
							for (int i = 0; i < rootNode.ChildNodes.Count; i++)
							{
								// Only the first non-empty channel element is read.
								if (rootNode.ChildNodes[i].Name == _channelNodeName && rootNode.ChildNodes[i].ChildNodes.Count > 0)
								{
									channelNode = rootNode.ChildNodes[i];
									break;
								}
							}

							if (channelNode != null)
							{
								channelInfo.ChannelURL = feedTask.Url;
								for (int i = 0; i < channelNode.ChildNodes.Count; i++)
								{
									switch (channelNode.ChildNodes[i].Name)
									{
										case "title":
											channelInfo.Title = channelNode.ChildNodes[i].InnerText;
											break;
										case "link":
											channelInfo.Link = channelInfo.ChannelURL;
											break;
										case "description":
											channelInfo.Description = channelNode.ChildNodes[i].InnerText;
											break;
										case "language":
											channelInfo.Language = channelNode.ChildNodes[i].InnerText;
											break;
										case "category":
											channelInfo.Category = channelNode.ChildNodes[i].InnerText;
											break;
										case "itunes:image":
											// If an itunes:image has no href, the indexer returns
											// null, and the exception falls to the catch below as
											// Fail.
											channelInfo.ImageUrl = channelNode.ChildNodes[i].Attributes["href"].Value;
											break;
										case "itunes:link":
											channelInfo.ImageUrl = channelNode.ChildNodes[i].Attributes["href"].Value;
											break;
										case "item":
											// Each item is stamped with the channel's title and
											// category as read so far, so if those elements come
											// after an item, that item keeps null values.
											PodcastPostItem postItem = GetPostItem(channelNode.ChildNodes[i]);
											if (postItem != null)
											{
												isPodcast = true;

												postItem.ChannelURL = channelInfo.ChannelURL;
												postItem.ChannelTitle = channelInfo.Title;
												postItem.Category = channelInfo.Category;

												channelInfo.ChannelItemCollection.Add(postItem);
												channelInfo.UpdateLastBuildDate();
											}
											break;
									}
								}

								// RDF feeds place item elements beside channel under the root
								// rather than inside it, so a second pass collects them.
								if (rssMode == RSSMode.RDF)
								{
									for (int i = 0; i < rootNode.ChildNodes.Count; i++)
									{
										switch (rootNode.ChildNodes[i].Name)
										{
											case "item":
												{
													PodcastPostItem postItem = GetPostItem(rootNode.ChildNodes[i]);
													if (postItem != null)
													{
														isPodcast = true;
														postItem.ChannelURL = channelInfo.ChannelURL;
														postItem.ChannelTitle = channelInfo.Title;
														postItem.Category = channelInfo.Category;

														channelInfo.ChannelItemCollection.Add(postItem);
														channelInfo.UpdateLastBuildDate();
													}
													break;
												}
										}
									}
								}
							}
						}
					}
					catch (XmlException ex)
					{
						Podcast.Plugin.PluginHost.EvvinorLogger.Log(string.Format("[KOR21727] XmlException - {0}", ex.Message));
						feedTask.IsSuccess = UpdateResult.Fail;
						this.ReturnBackTask(feedTask);
						return;
					}
					catch (Exception ex)
					{
						Podcast.Plugin.PluginHost.EvvinorLogger.Log(string.Format("[KOR21727] Exception - {0}", ex.Message));
						feedTask.IsSuccess = UpdateResult.Fail;
						this.ReturnBackTask(feedTask);
						return;
					}
				}

				// isPodcast is set only when at least one item had an acceptable enclosure; a
				// well-formed feed of text-only items is still returned, tagged NotPodcast.
				if (isPodcast == true)
				{
					feedTask.IsSuccess = UpdateResult.Success;
					feedTask.ChannelInfo = channelInfo;
				}
				else
				{
					feedTask.IsSuccess = UpdateResult.NotPodcast;
					feedTask.ChannelInfo = channelInfo;
				}

				this.ReturnBackTask(feedTask);
			}
			catch (Exception)
			{
				// This path only clears the old channel's busy flag and does not call
				// ReturnBackTask.
				if (feedTask.OldChannelInfo != null)
				{
					feedTask.OldChannelInfo.InUpdateProcess = false;
				}
			}

		}

		/// <summary>
		/// Builds a post from an item element, or returns null when the item has no enclosure. If
		/// itunes:summary comes first and description later, the later description overwrites it;
		/// in the other order the description is kept.
		/// </summary>
		private PodcastPostItem GetPostItem(XmlNode postItemNode)
		{
			PodcastPostItem postItem = new PodcastPostItem();

			bool isExistEnclosure = false;

			for (int i = 0; i < postItemNode.ChildNodes.Count; i++)
			{
				switch (postItemNode.ChildNodes[i].Name)
				{
					case "title":
						postItem.Title = postItemNode.ChildNodes[i].InnerText;
						break;
					case "description":
						postItem.Description = postItemNode.ChildNodes[i].InnerText;
						break;
					case "itunes:summary":
						if (string.IsNullOrEmpty(postItem.Description))
							postItem.Description = postItemNode.ChildNodes[i].InnerText;
						break;
					case "link":
						postItem.Link = postItemNode.ChildNodes[i].InnerText;
						break;
					case "author":
						postItem.Author = postItemNode.ChildNodes[i].InnerText;
						break;
					case "pubDate":
						postItem.PublishDate = PodcastUtil.GetLocalDateTimeFromRFCString(postItemNode.ChildNodes[i].InnerText);
						break;
					case "guid":
						postItem.Guid = postItemNode.ChildNodes[i].InnerText;
						break;
					case "enclosure":
						// A missing url, length or type attribute throws here, and the caller's
						// catch reports the whole feed as Fail.
						postItem.Media.Url = postItemNode.ChildNodes[i].Attributes["url"].Value;
						postItem.Media.Length = PodcastUtil.IntParse(postItemNode.ChildNodes[i].Attributes["length"].Value);
						postItem.Media.Type = PodcastUtil.CheckPodcastPostItemType(postItemNode.ChildNodes[i].Attributes["type"].Value, postItem.Media.Url);
						isExistEnclosure = true;
						// An image type, in any letter case, discards the whole item, even if an
						// earlier enclosure in the same item was audio.
						if (postItem.Media.Type.ToLower().Contains("image"))
							return null;
						break;
				}
			}

			if (isExistEnclosure == false)
				return null;

			return postItem;
		}
	}
}
