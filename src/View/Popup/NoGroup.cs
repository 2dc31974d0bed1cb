namespace Evvinor.Plugin.Podcast.View.Popup
{
    /// <summary>
    /// The "no group" entry of a group combo box.
    /// </summary>
    public class NoGroup
    {
        /// <summary>
        /// Text shown for the entry; NID holds its numeric id.
        /// </summary>
        public string Name { get; set; }
        public int NID { get; set; }
    }
}
