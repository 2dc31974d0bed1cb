// Stand-in for GongSolutions.Wpf.DragDrop (the host's fork): what a drag handler implements.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragSource
    {
        // Puts the data to drag in dragInfo.Data and the allowed effects in dragInfo.Effects; no drag starts while either is empty.
        void StartDrag(DragInfo dragInfo);
    }
}
