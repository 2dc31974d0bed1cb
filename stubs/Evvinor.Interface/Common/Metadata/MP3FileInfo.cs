// Stand-in for the Evvinor host's media-file reader: tells whether a file's tags and properties can be read (through TagLibSharp).
using System;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Common.Metadata
{
    public class MP3FileInfo : IDisposable
    {
        public bool GetFileInfo(ref MusicInfo musicInfo)
        {
            if (musicInfo == null || string.IsNullOrEmpty(musicInfo.FilePath) || !System.IO.File.Exists(musicInfo.FilePath))
            {
                return false;
            }
            try
            {
                using (TagLib.File file = TagLib.File.Create(musicInfo.FilePath))
                {
                    return file.Properties != null && file.Properties.Duration > TimeSpan.Zero;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
        }
    }
}
