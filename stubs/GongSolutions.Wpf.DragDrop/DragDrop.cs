// Stand-in for GongSolutions.Wpf.DragDrop (the host's fork): the attached properties that make an element a drag source or a drop target and call its handlers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Makes a UIElement a drag source or drop target through attached properties, hooking its
    /// mouse and drag events when set true and unhooking them when set false. Mouse-down records
    /// the pressed element and point in static fields, which mouse-up, a double click, or a press
    /// on a scroll bar or column header clears. A move past the system minimum drag distance asks
    /// the DragHandler, or else an IDragSource DataContext, to fill a DragInfo, and DoDragDrop runs
    /// only when it supplies data and an effect other than None. That DragInfo stays in a static
    /// field during DoDragDrop, so DragOver and Drop pass it to the drop handler inside a DropInfo.
    /// At most one adorner, of the type the drop handler names, is shown over the item container
    /// under the mouse, or over the target itself, and it is removed on leave, on drop, or when the
    /// effect is None.
    /// </summary>
    public static class DragDrop
    {
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop),
                new UIPropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DragHandlerProperty =
            DependencyProperty.RegisterAttached("DragHandler", typeof(IDragSource), typeof(DragDrop));

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        private static UIElement _pressedSource;
        private static Point _pressedPoint;
        private static DragInfo _currentDrag;
        private static Adorner _adorner;

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        public static IDragSource GetDragHandler(UIElement target)
        {
            return (IDragSource)target.GetValue(DragHandlerProperty);
        }

        public static void SetDragHandler(UIElement target, IDragSource value)
        {
            target.SetValue(DragHandlerProperty, value);
        }

        public static IDropTarget GetDropHandler(UIElement target)
        {
            return (IDropTarget)target.GetValue(DropHandlerProperty);
        }

        public static void SetDropHandler(UIElement target, IDropTarget value)
        {
            target.SetValue(DropHandlerProperty, value);
        }

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
            {
                return;
            }
            element.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= DragSource_PreviewMouseMove;
            element.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += DragSource_PreviewMouseMove;
                element.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element == null)
            {
                return;
            }
            element.AllowDrop = (bool)e.NewValue;
            element.DragOver -= DropTarget_DragOver;
            element.DragLeave -= DropTarget_DragLeave;
            element.Drop -= DropTarget_Drop;
            if ((bool)e.NewValue)
            {
                element.DragOver += DropTarget_DragOver;
                element.DragLeave += DropTarget_DragLeave;
                element.Drop += DropTarget_Drop;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;
            bool onScrollOrHeader = FindAncestor<ScrollBar>(source) != null || FindAncestor<GridViewColumnHeader>(source) != null;
            if (e.ClickCount != 1 || onScrollOrHeader)
            {
                _pressedSource = null;
                return;
            }
            _pressedSource = (UIElement)sender;
            _pressedPoint = e.GetPosition(_pressedSource);
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            UIElement element = (UIElement)sender;
            if (_pressedSource != element || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point position = e.GetPosition(element);
            if (Math.Abs(position.X - _pressedPoint.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _pressedPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            _pressedSource = null;

            IDragSource handler = GetDragHandler(element) ?? DataContextOf(element) as IDragSource;
            if (handler == null)
            {
                return;
            }
            DragInfo dragInfo = new DragInfo(element);
            handler.StartDrag(dragInfo);
            if (dragInfo.Data == null || dragInfo.Effects == DragDropEffects.None)
            {
                return;
            }
            _currentDrag = dragInfo;
            try
            {
                System.Windows.DragDrop.DoDragDrop(element, dragInfo.Data, dragInfo.Effects);
            }
            finally
            {
                _currentDrag = null;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _pressedSource = null;
        }

        private static void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            UIElement element = (UIElement)sender;
            IDropTarget handler = GetDropHandler(element) ?? DataContextOf(element) as IDropTarget;
            if (handler == null)
            {
                return;
            }
            DropInfo dropInfo = new DropInfo(element, e.Data, _currentDrag);
            dropInfo.IsDragging = true;
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
            if (dropInfo.DropTargetAdorner != null && dropInfo.Effects != DragDropEffects.None)
            {
                ShowAdorner(dropInfo.DropTargetAdorner, ItemUnderMouse(element, e) ?? element);
            }
            else
            {
                RemoveAdorner();
            }
        }

        private static void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
        }

        private static void DropTarget_Drop(object sender, DragEventArgs e)
        {
            RemoveAdorner();
            UIElement element = (UIElement)sender;
            IDropTarget handler = GetDropHandler(element) ?? DataContextOf(element) as IDropTarget;
            if (handler == null)
            {
                return;
            }
            DropInfo dropInfo = new DropInfo(element, e.Data, _currentDrag);
            dropInfo.IsDragging = false;
            handler.Drop(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void ShowAdorner(Type adornerType, UIElement target)
        {
            if (_adorner != null && _adorner.AdornedElement == target && _adorner.GetType() == adornerType)
            {
                return;
            }
            RemoveAdorner();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(target);
            if (layer == null)
            {
                return;
            }
            _adorner = (Adorner)Activator.CreateInstance(adornerType, target);
            layer.Add(_adorner);
        }

        private static void RemoveAdorner()
        {
            if (_adorner == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(_adorner.AdornedElement);
            if (layer != null)
            {
                layer.Remove(_adorner);
            }
            _adorner = null;
        }

        // The row of an ItemsControl target that the mouse is over, or null.
        private static UIElement ItemUnderMouse(UIElement target, DragEventArgs e)
        {
            ItemsControl itemsControl = target as ItemsControl;
            if (itemsControl == null)
            {
                return null;
            }
            DependencyObject hit = itemsControl.InputHitTest(e.GetPosition(itemsControl)) as DependencyObject;
            return hit == null ? null : itemsControl.ContainerFromElement(hit) as UIElement;
        }

        private static object DataContextOf(UIElement element)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            return frameworkElement == null ? null : frameworkElement.DataContext;
        }

        private static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = (element is Visual) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element as T;
        }
    }
}
