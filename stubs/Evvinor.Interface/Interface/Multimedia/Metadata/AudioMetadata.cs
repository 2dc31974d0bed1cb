// Stand-in for the Evvinor host's metadata of an audio file.
namespace Evvinor.Interface.Multimedia.Metadata
{
    public class AudioMetadata
    {
        public double Duration { get; set; }

        public EMediaProperty DRMProperty { get; set; }

        public int BitRate { get; set; }

        public int SamplingRate { get; set; }

        public string Codec { get; set; }
    }
}
