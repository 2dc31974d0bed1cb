// Stand-in for the Evvinor host's usage record (CRM): a plug-in reports what the user did.
namespace Evvinor.Interface.Util
{
    public enum CRM_Category
    {
        Podcast
    }

    public enum PCPodcastAction
    {
        AddChannel,
        EDIT
    }

    public interface ICRMManager
    {
        void AddAction(CRM_Category category, PCPodcastAction action);

        void AddAction(CRM_Category category, PCPodcastAction action, string detail, bool isSuccess);
    }
}
