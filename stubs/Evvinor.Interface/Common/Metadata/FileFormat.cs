// Stand-in for the Evvinor host's file-format table: the media type of a file, and a short description of it, from its extension.
using System;
using System.Collections.Generic;
using System.IO;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Common.Metadata
{
    public class FileFormat : IFileFormatManager
    {
        private static readonly HashSet<string> AudioExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".mp3", ".m4a", ".aac", ".wma", ".wav", ".ogg", ".oga", ".flac", ".mp2", ".amr"
        };

        private static readonly HashSet<string> VideoExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".mp4", ".m4v", ".mov", ".wmv", ".asf", ".avi", ".3gp", ".mkv", ".mpg", ".mpeg", ".webm", ".flv"
        };

        public EMediaType RetrieveFileMediaType(string filePath)
        {
            string extension = Extension(filePath);
            if (AudioExtensions.Contains(extension))
            {
                return EMediaType.Music | EMediaType.DetailAudio | EMediaType.Podcast;
            }
            if (VideoExtensions.Contains(extension))
            {
                return EMediaType.Video | EMediaType.DetailVideo | EMediaType.Podcast;
            }
            return EMediaType.NONE;
        }

        public string GetMediaTypeString(string filePath)
        {
            string name = Extension(filePath).TrimStart('.').ToUpperInvariant();
            EMediaType type = RetrieveFileMediaType(filePath);
            if ((type & EMediaType.Music) == EMediaType.Music)
            {
                return name + " audio";
            }
            if ((type & EMediaType.Video) == EMediaType.Video)
            {
                return name + " video";
            }
            return name.Length == 0 ? "File" : name + " file";
        }

        private static string Extension(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            // Media URLs may carry a query after the file name.
            int query = filePath.IndexOfAny(new[] { '?', '#' });
            if (query >= 0 && filePath.Contains("://"))
            {
                filePath = filePath.Substring(0, query);
            }
            try
            {
                return Path.GetExtension(filePath);
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
