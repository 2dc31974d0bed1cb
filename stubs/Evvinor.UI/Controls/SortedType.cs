// Stand-in for the Evvinor host's UI control library (Evvinor.UI): the sort direction of a SortableGridViewColumn.
namespace Evvinor.UI.Controls
{
    public enum SortedType
    {
        ASC,
        DESC
    }
}
