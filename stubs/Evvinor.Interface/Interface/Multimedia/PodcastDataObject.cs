// Stand-in for the Evvinor host's podcast clipboard and drag data: the episodes carried, under one data format key.
using System;
using System.Collections.Generic;

namespace Evvinor.Interface.Multimedia
{
    [Serializable]
    public class PodcastDataObject
    {
        public const string DataObjectKey = "Evvinor.Podcast";

        public PodcastDataObject()
        {
            PodcastDataObjectList = new List<PodcastDataObjectItem>();
        }

        public IList<PodcastDataObjectItem> PodcastDataObjectList { get; private set; }
    }
}
