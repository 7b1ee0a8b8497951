/*
 * Keeps a chain of vertices whose Previous link and running distance follow their order in the
 * collection. Every add, remove, replace or move, and every property change of a member vertex,
 * reruns one pass over the whole list. That pass relinks each vertex to its predecessor and
 * recomputes its distance.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace valtaZo.Sylar
{
    public class MeasurePath : ObservableCollection<Vertex>
    {
        /// <summary>
        /// Previous is set before CalculateDelta, which reads it. For points (0,0), (3,4), (3,10)
        /// the distances come out 0, 5 and 11.
        /// </summary>
        private void UpdateVertexProperties()
        {
            Vertex previousVertex = null;
            foreach (Vertex vertex in this)
            {
                // Detaching while Previous and AccumulatedDistance are set stops their
                // notifications from restarting this pass. Reattaching afterwards also restores
                // the handler on a moved vertex, which appears in both NewItems and OldItems and
                // was just detached.
                vertex.PropertyChanged -= vertex_PropertyChanged;

                vertex.Previous = previousVertex;
                if (previousVertex != null)
                    vertex.AccumulatedDistance = previousVertex.AccumulatedDistance + vertex.CalculateDelta().Length;
                else
                    vertex.AccumulatedDistance = 0;

                vertex.PropertyChanged += vertex_PropertyChanged;

                previousVertex = vertex;
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    Vertex vertex = newItem as Vertex;
                    vertex.MeasurePath = this;
                    vertex.PropertyChanged += vertex_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    Vertex vertex = oldItem as Vertex;
                    vertex.PropertyChanged -= vertex_PropertyChanged;
                }
            }

            UpdateVertexProperties();
        }

        /// <summary>
        /// A clear raises a reset whose OldItems is null, so handlers and the back reference are
        /// dropped here before base.ClearItems empties the list.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (Vertex vertex in this)
            {
                vertex.PropertyChanged -= vertex_PropertyChanged;
                vertex.MeasurePath = null;
            }

            base.ClearItems();
        }

        void vertex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateVertexProperties();
        }
    }
}
