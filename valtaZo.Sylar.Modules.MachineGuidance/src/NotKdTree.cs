/*
 * Buckets elements into a binary space partition. Each level halves the current rectangle,
 * alternating between x on even levels and y on odd levels, and an element crossing a split is
 * stored on both sides. Search descends by the query point and returns the whole leaf bucket.
 * Callers therefore get candidates near the point, not exact hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Node
    {
        public int Level;
        public double Split;
        public Node Left;
        public Node Right;
        public List<Element> Elements;

        public Node(int level, double split)
        {
            Level = level;
            Split = split;
        }
    }

    public class NotKdTree
    {
        /// <summary>
        /// A node at level 5 is always a leaf. Splits at levels 0 to 4 give at most 32 leaf
        /// buckets.
        /// </summary>
        private int MaxLevel = 5;
        /// <summary>
        /// A node holding fewer than 100 elements becomes a leaf without further splitting.
        /// </summary>
        private int MinNodeSize = 100;

        private Node Root;

        public void BuildTree(IEnumerable<Element> elements, double x1, double x2, double y1, double y2)
        {
            Root = BuildTree(elements.ToList(), 0, x1, x2, y1, y2);
        }


        /// <summary>
        /// Returns null for an empty list, so empty halves become null children. The split is the
        /// midpoint of the rectangle; for example, x from 0 to 100 at level 0 gives 50. Leaves keep
        /// their element list, and inner nodes leave Elements null, which is how Search tells the
        /// two apart.
        /// </summary>
        public Node BuildTree(List<Element> elements, int level, double x1, double x2, double y1, double y2)
        {
            Node node = null;

            if (elements.Count > 0)
            {
                bool vertical = (level % 2) == 0;
                var split = vertical ? (x1 + x2) / 2.0 : (y1 + y2) / 2.0;
                node = new Node(level, split);

                if (level == MaxLevel || elements.Count < MinNodeSize)
                {
                    node.Elements = elements;
                }
                else
                {


                    List<Element> leftElements = new List<Element>();
                    List<Element> rightElements = new List<Element>();

                    foreach (var element in elements)
                    {
                        element.Split(vertical, split, out bool left, out bool right);
                        if (left)
                            leftElements.Add(element);

                        if (right)
                            rightElements.Add(element);
                    }

                    if (vertical)
                    {
                        node.Left = BuildTree(leftElements, level + 1, x1, split, y1, y2);
                        node.Right = BuildTree(rightElements, level + 1, split, x2, y1, y2);
                    }
                    else
                    {
                        node.Left = BuildTree(leftElements, level + 1, x1, x2, y1, split);
                        node.Right = BuildTree(rightElements, level + 1, x1, x2, split, y2);
                    }
                }
            }

            return node;
        }

        public IEnumerable<Element> Search(double x, double y)
        {
            return Search(Root, x, y);
        }

        IEnumerable<Element> Search(Node node, double x, double y)
        {
            if (node == null)
                return new Element[] { };

            if (node.Elements != null)
                return node.Elements;

            // A point exactly on the split goes left; for example, x = 50 with a split of 50
            // follows Left.
            if ((node.Level % 2 == 0 ? x : y) <= node.Split)
                return Search(node.Left, x, y);
            else
                return Search(node.Right, x, y);
        }
    }

}
