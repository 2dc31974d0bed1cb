// Stand-in for the Evvinor host's metadata manager: duration, rates and codecs of a media file, and a play length as text.
namespace Evvinor.Interface.Multimedia.Metadata
{
    public interface IMetadataManager
    {
        bool GetAudioMetadata(string filePath, out AudioMetadata metadata);

        bool GetVideoMetadata(string filePath, out VideoMetadata metadata);

        string GetPlayLengthString(long seconds);
    }
}
