using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public static class ImporterUtils
    {
        public static readonly Tuple<double, double> NoPosition = new Tuple<double, double>(0, 0);
        public static IEnumerable<Geofence> CreateGeofences(SortedList<Tuple<string, int>, Tuple<double, double>> sortedVertices, char[] nameSplitChars, IDictionary<string, string> codes)
        {
            var tree = new TreeBuilder<Geofence>();
            // We need to make sure to add vertices to the correct geofence (child) as we build the tree
            var geofencesByName = new Dictionary<Geofence, List<Vertex>>();
            foreach (KeyValuePair<Tuple<string, int>, Tuple<double, double>> keyValuePair in sortedVertices)
            {
                var name = keyValuePair.Key.Item1;
                Geofence geof = tree.FindOrAddChild(name.Split(nameSplitChars));
                geof.Code = codes[name];
                if (!geofencesByName.ContainsKey(geof))
                {
                    geofencesByName.Add(geof, new List<Vertex>());
                }
                if (keyValuePair.Value != NoPosition)
                {
                    geofencesByName[geof].Add(new Vertex(keyValuePair.Value.Item1, keyValuePair.Value.Item2, geof));
                }
            }
            foreach (Geofence geofence in tree.Decendants())
            {
                geofence.Vertices = geofencesByName.ContainsKey(geofence) ? geofencesByName[geofence].ToArray() : new Vertex[0];
                if (geofence.Vertices.Length > Sylar.Modules.PAMS.Server.Properties.Settings.Default.MaxNumberOfVerticesPerGeofence)
                {
                    // We throw an exception if there's too many vertices.  While this is not a file format error, it's probably
                    // better to use the same exception for simplicity.
                    throw new ApplicationException(string.Format("Geofence {0} contains more than {1} vertices.", geofence.Name, Sylar.Modules.PAMS.Server.Properties.Settings.Default.MaxNumberOfVerticesPerGeofence));
                }
                geofence.IsEnabled = true;
            }
            return tree.Decendants();
        }

        public static void ThrowFileFormatException(string message, int line, string format, Exception innerException = null)
        {
            throw new FileFormatException(string.Format("Error reading line {0}: {1}. Format must be {2}", line, message, format), innerException);
        }

        /// <summary>
        /// Without the format message
        /// </summary>
        public static void ThrowFileFormatException(string message, int line, Exception innerException = null)
        {
            throw new FileFormatException(string.Format("Error reading line {0}: {1}", line, message), innerException);
        }

        public static string[] SplitAndTrim(string str, char[] splitChars)
        {
            return str.Split(splitChars).Select(s => s.Trim()).Select(s => s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s ).ToArray();
        }
    }


    /// <summary>
    /// A trie tree.  Once the tree is fully built use the Decendants method
    /// to get the result.  T must have an empty constructor.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TreeBuilder<T>
        where T : TreeStructuredEntityBase<T>, new()
    {
        private readonly Dictionary<string, TreeBuilder<T>> _children = new Dictionary<string, TreeBuilder<T>>();
        private T _item;

        /// <summary>
        /// Starts at the root of a tree of unbounded depth.
        /// </summary>
        /// <param name="names">The path names for a node to find.</param>
        /// <returns>the instance at the node on the path.</returns>
        public T FindOrAddChild(string[] names)
        {
            return FindOrAddChild(names, 0)._item;
        }

        private TreeBuilder<T> FindOrAddChild(string[] names, int i)
        {
            string name = names[i];

            TreeBuilder<T> child;
            if (!_children.TryGetValue(name, out child))
            {
                child = new TreeBuilder<T>();
                child._item = new T() {Name = name, Parent = _item};
                _children.Add(name, child);
            }
            if (i == names.Length - 1)
            {
                return child;
            }
            return child.FindOrAddChild(names, ++i);
        }

        public IEnumerable<T> Decendants()
        {
            return _children.Values.Select(node => node._item).Concat(_children.Values.SelectMany(node => node.Decendants()));
        }
    }
}
