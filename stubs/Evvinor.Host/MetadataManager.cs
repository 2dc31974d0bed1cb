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
                BitRate = properties.AudioBitrate * 1000,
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
