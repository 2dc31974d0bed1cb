// Stand-in for the Evvinor host's kinds of contents, told with dragged data.
namespace Evvinor.Interface.Multimedia
{
    public enum EContentsType
    {
        Podcast
    }
}
