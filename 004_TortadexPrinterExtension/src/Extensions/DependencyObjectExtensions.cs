using System.Windows;
using System.Windows.Media;

namespace Tortadex.PrinterExtension.Extensions
{
    /// <summary>
    /// Class that provides the extension methods for the Dependency Object
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Allows to find a logical parent of the specified child.
        /// <para>for e.g. within the controls (ex. combobox) return the main view's window </para>
        /// </summary>
        /// <typeparam name="T">Reference to the class object specified type</typeparam>
        /// <param name="child">Reference to the child dependency object</param>
        public static T FindLogicalParent<T>(this DependencyObject child)
            where T : DependencyObject
        {
            var parentObject = LogicalTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            var parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            return FindLogicalParent<T>(parentObject);
        }

        /// <summary>
        /// Finds a visual parent of the specified type with a given name, a parent control that does
        /// not have a Name matching the requested name will not be matched
        /// </summary>
        /// <typeparam name="T">Reference to the class object specified type</typeparam>
        /// <param name="child">Reference to the child dependency object</param>
        /// <param name="name">user specified identifier for finding parent</param>
        public static T FindNamedVisualParent<T>(this DependencyObject child, string name)
            where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            var parent = parentObject as T;
            if (parent != null)
            {
                if (name == parent.GetValue(FrameworkElement.NameProperty) as string) return parent;
            }

            return FindNamedVisualParent<T>(parentObject, name);
        }

        /// <summary>
        /// Finds the nearest visual parent of the child of the specified type
        /// <para>for e.g. Find the parent grid and then view the parent view child objects</para>
        /// </summary>
        /// <typeparam name="T">Reference to the class object specified type</typeparam>
        /// <param name="child">Reference to the child dependency object</param>
        public static T FindVisualParent<T>(this DependencyObject child)
            where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            var parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            return FindVisualParent<T>(parentObject);
        }
    }
}
