// Stand-in for the Evvinor host's information about one music file, filled by Evvinor.Common.Metadata.MP3FileInfo.
namespace Evvinor.Interface.Multimedia
{
    public class MusicInfo
    {
        public MusicInfo(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
