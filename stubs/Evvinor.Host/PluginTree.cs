// Stand-in for the Evvinor host's plug-in tree: one entry per plug-in type, and the plug-in the user went to.
using System.Collections.Generic;
using Evvinor.Interface.Framework;

namespace Evvinor.Host
{
    public class PluginTree : IPluginTree
    {
        private readonly Dictionary<string, PluginTreeItem> items = new Dictionary<string, PluginTreeItem>();

        private PluginBase currentPlugin;

        public void GotoPlugin(PluginBase plugin)
        {
            if (currentPlugin != null && currentPlugin != plugin)
            {
                currentPlugin.IsPluginTreeItemSelected = false;
            }
            currentPlugin = plugin;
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
                item = new PluginTreeItem();
                items.Add(key, item);
            }
            return item;
        }
    }

    public class PluginTreeItem : IPluginTreeItem
    {
        public int UpdateItemCount { get; set; }

        public bool IsUsedUpdateAnimation { get; set; }

        public bool IsVisiblityOfCancelButton { get; set; }
    }
}
