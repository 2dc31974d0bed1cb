namespace Evvinor.Plugin.Podcast
{
    /// <summary>
    /// An item of the library area: the base of groups and channels, kept in the order the user gives them.
    /// </summary>
    public class LibraryAreaItem
    {
        public int SortOrder { get; set; }
    }
}
