// Stand-in for the Evvinor host's plug-in categories, used to address a plug-in by category and type name.
namespace Evvinor.Interface.Framework
{
    public enum PluginCategoryEnum
    {
        Music,
        Service
    }
}
