// Stand-in for the Evvinor host's usage record (CRM): keeps the actions plug-ins report.
using System;
using System.Collections.Generic;
using Evvinor.Interface.Util;

namespace Evvinor.Host
{
    public class CRMManager : ICRMManager
    {
        private readonly List<CRMAction> actions = new List<CRMAction>();

        public IList<CRMAction> Actions
        {
            get
            {
                lock (actions)
                {
                    return actions.ToArray();
                }
            }
        }

        public void AddAction(CRM_Category category, PCPodcastAction action)
        {
            AddAction(category, action, null, true);
        }

        public void AddAction(CRM_Category category, PCPodcastAction action, string detail, bool isSuccess)
        {
            lock (actions)
            {
                actions.Add(new CRMAction(DateTime.Now, category, action, detail, isSuccess));
            }
        }
    }

    public class CRMAction
    {
        public CRMAction(DateTime time, CRM_Category category, PCPodcastAction action, string detail, bool isSuccess)
        {
            Time = time;
            Category = category;
            Action = action;
            Detail = detail;
            IsSuccess = isSuccess;
        }

        public DateTime Time { get; private set; }

        public CRM_Category Category { get; private set; }

        public PCPodcastAction Action { get; private set; }

        public string Detail { get; private set; }

        public bool IsSuccess { get; private set; }
    }
}
