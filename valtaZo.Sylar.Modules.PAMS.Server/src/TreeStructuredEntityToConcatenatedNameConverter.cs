/*
 * Turns a tree entity into a path of names from root to node, joined by Separator; a value that is
 * not a tree entity passes through unchanged.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    [ValueConversion(typeof(object), typeof(string))]
    public class TreeStructuredEntityToConcatenatedNameConverter : IValueConverter
    {
        public string Separator { get; set; }

        /// <summary>
        /// Recurses to the root before appending, so names come out root first, and each
        /// ListEntityBase node adds its name plus Separator except the starting node; other node
        /// types add nothing. North, Pit 1, Bench 3 with Separator " / " gives North / Pit 1 /
        /// Bench 3.
        /// </summary>
        private void Visit(ITreeStructuredEntity node, StringBuilder sb, bool isLeaf = true)
        {
            if (node.Parent != null)
            {
                Visit(node.Parent, sb, false);
            }

            if (node is ListEntityBase)
            {
                sb.Append((node as ListEntityBase).Name);

                if (!isLeaf)
                {
                    sb.Append(Separator);
                }
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            var treeStructured = value as ITreeStructuredEntity;
            if (treeStructured == null)
            {
                return value;
            }

            var retVal = new StringBuilder();
            Visit(treeStructured, retVal);

            return retVal.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
