// Stand-in for the Evvinor host's UI helpers (Evvinor.UI.Util): searches of the visual tree.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Evvinor.UI.Util
{
    public static class VisualTreeSearch
    {
        // The first element of the given type at or below element (depth first), or null.
        public static object GetDescendantByType(DependencyObject element, Type type)
        {
            if (element == null || type == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(element))
            {
                return element;
            }
            FrameworkElement frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.ApplyTemplate();
            }
            if (!(element is Visual || element is Visual3D))
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                object found = GetDescendantByType(VisualTreeHelper.GetChild(element, i), type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // The first FrameworkElement with the given Name at or below element (depth first), or null.
        public static object GetDescendantByName(DependencyObject element, string name)
        {
            if (element == null)
            {
                return null;
            }
            FrameworkElement frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                if (frameworkElement.Name == name)
                {
                    return frameworkElement;
                }
                frameworkElement.ApplyTemplate();
            }
            if (!(element is Visual || element is Visual3D))
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                object found = GetDescendantByName(VisualTreeHelper.GetChild(element, i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // The nearest element of the given type at or above element, going up the visual tree (the logical tree where there is no visual parent), or null.
        public static object FindParentControlOfType(object element, Type type)
        {
            DependencyObject current = element as DependencyObject;
            while (current != null)
            {
                if (type.IsInstanceOfType(current))
                {
                    return current;
                }
                DependencyObject parent = null;
                if (current is Visual || current is Visual3D)
                {
                    parent = VisualTreeHelper.GetParent(current);
                }
                if (parent == null)
                {
                    parent = LogicalTreeHelper.GetParent(current);
                }
                current = parent;
            }
            return null;
        }
    }
}
