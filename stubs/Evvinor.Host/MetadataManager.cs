// Stand-in for the Evvinor host's metadata manager: duration, bit rate, sample rate and codecs read with TagLibSharp.
using System;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.Metadata;

namespace Evvinor.Host
{
    public class MetadataManager : IMetadataManager
    {
        public bool GetAudioMetadata(string filePath, out AudioMetadata metadata)
        {
            metadata = null;
            TagLib.Properties properties = ReadProperties(filePath);
            if (properties == null)
            {
                return false;
            }
            metadata = new AudioMetadata
            {
                Duration = properties.Duration.TotalSeconds,
                DRMProperty = EMediaProperty.None,
                BitRate = properties.AudioBitrate * 1000,
                SamplingRate = properties.AudioSampleRate,
                Codec = CodecName<TagLib.IAudioCodec>(properties)
            };
            return true;
        }

        public bool GetVideoMetadata(string filePath, out VideoMetadata metadata)
        {
            metadata = null;
            TagLib.Properties properties = ReadProperties(filePath);
            if (properties == null)
            {
                return false;
            }
            bool hasVideo = (properties.MediaTypes & TagLib.MediaTypes.Video) == TagLib.MediaTypes.Video;
            metadata = new VideoMetadata
            {
                Duration = properties.Duration.TotalSeconds,
                MediaType = hasVideo ? EMediaType.Video | EMediaType.DetailVideo : EMediaType.Music | EMediaType.DetailAudio,
                BitRate = hasVideo ? VideoBitRate(filePath, properties) : properties.AudioBitrate * 1000,
                Codec = CodecName<TagLib.IVideoCodec>(properties),
                AudioCodec = CodecName<TagLib.IAudioCodec>(properties)
            };
            return true;
        }

        public string GetPlayLengthString(long seconds)
        {
            TimeSpan length = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0}:{1:00}:{2:00}", (long)length.TotalHours, length.Minutes, length.Seconds);
        }

        // TagLibSharp reads no video bit rate: the file's bits per second, less those of its audio.
        private static int VideoBitRate(string filePath, TagLib.Properties properties)
        {
            double seconds = properties.Duration.TotalSeconds;
            if (seconds <= 0)
            {
                return 0;
            }
            long bitsPerSecond = (long)(new System.IO.FileInfo(filePath).Length * 8 / seconds);
            return (int)Math.Max(0, Math.Min(int.MaxValue, bitsPerSecond - properties.AudioBitrate * 1000L));
        }

        private static TagLib.Properties ReadProperties(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
            {
                return null;
            }
            try
            {
                using (TagLib.File file = TagLib.File.Create(filePath))
                {
                    return file.Properties;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string CodecName<T>(TagLib.Properties properties) where T : TagLib.ICodec
        {
            foreach (TagLib.ICodec codec in properties.Codecs)
            {
                if (codec is T)
                {
                    return codec.Description;
                }
            }
            return string.Empty;
        }
    }
}
