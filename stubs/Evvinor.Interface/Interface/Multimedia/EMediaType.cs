// Stand-in for the Evvinor host's media-type flags: the kind of a media file (music, that is audio, or video; fit for podcasts) and its stream type.
using System;

namespace Evvinor.Interface.Multimedia
{
    [Flags]
    public enum EMediaType
    {
        NONE = 0,
        Music = 1,
        Video = 2,
        Podcast = 4,
        DetailAudio = 8,
        DetailVideo = 16
    }
}
