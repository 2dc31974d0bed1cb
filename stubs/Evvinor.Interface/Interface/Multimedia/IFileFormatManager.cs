// Stand-in for the Evvinor host's file-format manager: the media type of a file.
namespace Evvinor.Interface.Multimedia
{
    public interface IFileFormatManager
    {
        EMediaType RetrieveFileMediaType(string filePath);
    }
}
