// Stand-in for the Evvinor host's usage record (CRM): writes each action plug-ins report to System.Diagnostics.Trace.
using System.Diagnostics;
using Evvinor.Interface.Util;

namespace Evvinor.Host
{
    public class CRMManager : ICRMManager
    {
        public void AddAction(CRM_Category category, PCPodcastAction action)
        {
            AddAction(category, action, null, true);
        }

        public void AddAction(CRM_Category category, PCPodcastAction action, string detail, bool isSuccess)
        {
            Trace.WriteLine(category + " " + action + (detail == null ? string.Empty : " " + detail) + (isSuccess ? string.Empty : " (failed)"), "CRM");
        }
    }
}
