// Stand-in for the Evvinor host's DRM property of a media file.
namespace Evvinor.Interface.Multimedia
{
    public enum EMediaProperty
    {
        None = 0
    }
}
