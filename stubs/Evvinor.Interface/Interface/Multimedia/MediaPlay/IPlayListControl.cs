// Stand-in for the Evvinor host's play-list control: the list a player plays and moving through it.
using Evvinor.Interface.Multimedia.MediaData;

namespace Evvinor.Interface.Multimedia.MediaPlay
{
    public interface IPlayListControl
    {
        PlaylistProviderBase PlayListProvider { get; set; }

        void PlayAt(int index);

        void PlayNext();

        void PlayPrev();
    }
}
