/*
 * Extension helpers for WPF elements. They force pending rendering, walk up the logical or visual
 * tree to the nearest ancestor of a type, data context or window, check a logical subtree for
 * validation errors, and find the nearest Prism region manager. The ancestor searches return null
 * when the tree root is passed without a match.
 */
using Microsoft.Practices.Prism.Regions;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace valtaZo.Sylar.Common
{
    public static class ViewHelperExtensionMethods
    {

        public static void Refresh(this UIElement uiElement)
        {
            // Invoke is synchronous, so it returns only after the dispatcher reaches this no-op at
            // Render priority, having run queued work of higher priority first.
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        public static T GetLogicalParentOfType<T>(this DependencyObject dpObject)
            where T : class
        {
            DependencyObject parent = dpObject;

            // The do-while moves to the parent before testing, so the starting object is never
            // returned even when it is a T.
            do
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }
            while (parent != null && !(parent is T));

            return parent as T;
        }

        /// <summary>
        /// This method searches up the visual tree
        /// </summary>
        public static T GetVisualParentOfType<T>(this DependencyObject dpObject)
            where T : class
        {
            DependencyObject parent = dpObject;

            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            while (parent != null && !(parent is T));

            return parent as T;
        }

        /// <summary>
        /// This method searches up the visual tree
        /// </summary>
        public static T GetVisualParentDataContextOfType<T>(this FrameworkElement dpObject)
            where T : class
        {
            FrameworkElement parent = dpObject;

            do
            {
                // A parent that is not a FrameworkElement becomes null and ends the search.
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
            }
            while (parent != null && !(parent.DataContext is T));

            if (parent == null) return null;
            return parent.DataContext as T;
        }

        public static Window GetParentWindow(this DependencyObject dpObject)
        {
            DependencyObject parent = dpObject;
            // Checks the starting object first and matches any object that is a Window or derives
            // from it.
            while (parent != null && !(parent is Window))
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }
            return parent as Window;
        }


        /// <summary>
        /// Checks if any controls or any of its children have validation errors.
        /// </summary>
        /// <returns>
        /// Returns true if top element's any child is invalid(has error)
        /// </returns>
        /// <param name="dpObject">The top element whose children are going to be validated.</param>
        public static bool FormHasErrors(this DependencyObject dpObject)
        {
            if (Validation.GetHasError(dpObject)) return true;

            // Depth-first over logical children. Children that are not DependencyObjects, such as
            // plain text, are skipped, and the first error found ends the walk.
            foreach (var child in LogicalTreeHelper.GetChildren(dpObject))
            {
                DependencyObject childControl = child as DependencyObject;
                if (childControl != null && childControl.FormHasErrors())
                    return true;
            }
            return false;
        }

        public static IRegionManager FindRegionManager(this DependencyObject dependencyObject)
        {
            // Returns the manager attached nearest to the element, recursing up the logical tree.
            IRegionManager regionManager = RegionManager.GetRegionManager(dependencyObject);
            if (regionManager != null)
            {
                return regionManager;
            }

            DependencyObject parent = null;
            parent = LogicalTreeHelper.GetParent(dependencyObject);

            if (parent != null)
            {
                return FindRegionManager(parent);
            }

            return null;
        }

        private static Action EmptyDelegate = delegate { };
    }
}
