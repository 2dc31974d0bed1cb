// Stand-in for the Evvinor host's plug-in tree (the side bar): go to a plug-in, find a plug-in's entry.
namespace Evvinor.Interface.Framework
{
    public interface IPluginTree
    {
        void GotoPlugin(PluginBase plugin);

        IPluginTreeItem FindPluginTreeItem(PluginCategoryEnum category, string pluginTypeName);
    }
}
