// Stand-in for the Evvinor host's dialog library (Evvinor.UI.Dialogs): what a dialog shown by EvvinorPopupFrame implements.
namespace Evvinor.UI.Dialogs
{
    public delegate void Close();

    public delegate void SetTitle(string title);

    public interface IPopupFrame
    {
        event Close Closed;

        void Close();

        bool DialogResult { get; set; }

        event SetTitle TitleChange;

        void SetTitle(string title);
    }
}
