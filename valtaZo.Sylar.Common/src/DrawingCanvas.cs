/*
 * Hosts arbitrary Visual objects directly on a Canvas by keeping its own list as the only source
 * of visual children, so they render and hit-test without being UIElements in Children. The add,
 * remove and reorder methods keep that list and the visual and logical trees in step, and list
 * order is drawing order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace valtaZo.Sylar.Common
{
    public class DrawingCanvas : Canvas
    {
        /// <summary>
        /// Index order is drawing order: later entries draw over earlier ones.
        /// </summary>
        private readonly List<Visual> _visuals = new List<Visual>();
        // Provide a required override for the VisualChildrenCount property.
        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }
        // Provide a required override for the GetVisualChild method.
        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        public void AddVisual(Visual visual)
        {
            _visuals.Add(visual);
            AddVisualChild(visual);
            AddLogicalChild(visual);
        }

        public void RemoveVisual(Visual visual)
        {
            _visuals.Remove(visual);
            RemoveVisualChild(visual);            
            RemoveLogicalChild(visual);
        }

        /// <summary>
        /// Renders the specified visual to the front i.e. to the logical end.
        /// </summary>
        /// <param name="visual">The visual.</param>
        public void MoveToFront(Visual visual)
        {
            // Re-adding puts the visual at the end of the list, so it draws last and appears on
            // top.
            RemoveVisual(visual);
            AddVisual(visual);
        }

        public void Clear()
        {
            // Each visual is detached first and the list is emptied only afterwards, because the
            // list cannot change while it is being enumerated.
            foreach (var visual in _visuals)
            {
                RemoveVisualChild(visual);
                RemoveLogicalChild(visual);
            }
            _visuals.Clear();
        }

        public object GetVisual(Point point)
        {
            // Returns only the topmost visual under the point, or null when nothing is hit.
            var result = VisualTreeHelper.HitTest(this, point);
            return result == null ? null : result.VisualHit;
        }

        public ICollection<object> GetVisuals(Point point)
        {
            var result = new List<object>();
            // Continuing on every filter call and every result gathers all visuals under the
            // point, not just the topmost.
            VisualTreeHelper.HitTest(this,
                                     f => HitTestFilterBehavior.Continue, 
                                     h => { result.Add(h.VisualHit); return HitTestResultBehavior.Continue; },
                                     new PointHitTestParameters(point));
            return result;
        }

        public ReadOnlyCollection<Visual> Visuals
        {
            get
            {
                // Wraps the live list, so later changes show through but callers cannot modify it.
                return new ReadOnlyCollection<Visual>(_visuals);
            }
        }
    }
}
