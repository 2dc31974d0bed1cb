// Stand-in for the Evvinor host's play-list provider: a list of items, the current position and the current item's file and image.
using System.Collections;
using System.Windows.Media.Imaging;

namespace Evvinor.Interface.Multimedia.MediaData
{
    public abstract class PlaylistProviderBase
    {
        public object Source { get; set; }

        public int CurrentIndex { get; set; }

        public int LastIndex
        {
            get
            {
                IList list = Source as IList;
                return list == null ? -1 : list.Count - 1;
            }
        }

        public virtual string Current
        {
            get
            {
                IList list = Source as IList;
                if (list == null || CurrentIndex < 0 || CurrentIndex >= list.Count || list[CurrentIndex] == null)
                {
                    return null;
                }
                return list[CurrentIndex].ToString();
            }
        }

        public virtual BitmapImage Image
        {
            get { return null; }
        }
    }
}
