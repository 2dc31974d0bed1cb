// Stand-in for the Evvinor host's metadata of a video file.
namespace Evvinor.Interface.Multimedia.Metadata
{
    public class VideoMetadata
    {
        public double Duration { get; set; }

        public EMediaType MediaType { get; set; }

        public int BitRate { get; set; }

        public string Codec { get; set; }

        public string AudioCodec { get; set; }
    }
}
