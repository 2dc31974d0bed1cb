using System.Windows.Controls;
using Evvinor.Plugin.Podcast.View.SubView;

namespace Evvinor.Plugin.Podcast.View
{
    /// <summary>
    /// The page of all channels: the list (TreeListSubView) or the thumbnails (ThumbnailSubView)
    /// of the ChannelListVM, whichever its CurrentListViewType names.
    /// </summary>
    public partial class AllChannelView : UserControl
    {
        public AllChannelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives code outside the XAML access to the generated ui_treeListSubView field.
        /// </summary>
        public TreeListSubView TreeListSubView
        {
            get { return ui_treeListSubView; }
        }
    }
}
