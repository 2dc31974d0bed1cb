// Stand-in for the Evvinor host's plug-in tree: one entry per plug-in type, and the plug-in the user went to.
using System.Collections.Generic;
using Evvinor.Interface.Framework;

namespace Evvinor.Host
{
    public class PluginTree : IPluginTree
    {
        private readonly Dictionary<string, PluginTreeItem> items = new Dictionary<string, PluginTreeItem>();

        public PluginBase CurrentPlugin { get; private set; }

        public void GotoPlugin(PluginBase plugin)
        {
            if (CurrentPlugin != null && CurrentPlugin != plugin)
            {
                CurrentPlugin.IsPluginTreeItemSelected = false;
            }
            CurrentPlugin = plugin;
            if (plugin != null)
            {
                plugin.IsPluginTreeItemSelected = true;
            }
        }

        public IPluginTreeItem FindPluginTreeItem(PluginCategoryEnum category, string pluginTypeName)
        {
            string key = category + "/" + pluginTypeName;
            PluginTreeItem item;
            if (!items.TryGetValue(key, out item))
            {
                item = new PluginTreeItem(category, pluginTypeName);
                items.Add(key, item);
            }
            return item;
        }
    }

    public class PluginTreeItem : IPluginTreeItem
    {
        public PluginTreeItem(PluginCategoryEnum category, string pluginTypeName)
        {
            Category = category;
            PluginTypeName = pluginTypeName;
        }

        public PluginCategoryEnum Category { get; private set; }

        public string PluginTypeName { get; private set; }

        public int UpdateItemCount { get; set; }

        public bool IsUsedUpdateAnimation { get; set; }

        public bool IsVisiblityOfCancelButton { get; set; }
    }
}
