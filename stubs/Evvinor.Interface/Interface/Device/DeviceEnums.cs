// Stand-in for the Evvinor host's device enumerations: connection modes, volumes, device apps and overwrite prompts.
namespace Evvinor.Interface.Device
{
    public enum ConnectionMode
    {
        USBMassStorage,
        Evvinor2Phone,
        Wlan
    }

    public enum VolumeInfo
    {
        MainSD,
        Internal,
        External,
        MultiUsb
    }

    public enum DeviceServiceEnum
    {
        Music,
        Video,
        Podcast
    }

    public enum UserFileOverwriteDialog
    {
        PodCast_EpisodePhoto
    }
}
