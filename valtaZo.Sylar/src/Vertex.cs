/*
 * Holds one point of a measure path, with its link to the preceding point and the distance
 * accumulated along the path up to it. Every setter raises PropertyChanged only when the value
 * differs. While the vertex belongs to a MeasurePath, any such notification makes that collection
 * recompute the whole chain. MeasurePath and AccumulatedDistance have internal setters and are
 * filled in by that collection.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    public class Vertex : NotificationObject
    {
        #region Fields

        private Point _position;
        private SpatialReferenceSystemInfo _srs;
        private MeasurePath _measurePath;
        private Vertex _previous;
        private double _accumulatedDistance;

        #endregion

        #region Properties

        public Point Position
        {
            get { return _position; }
            set
            {
                if (value != _position)
                {
                    _position = value;
                    RaisePropertyChanged("Position");
                }
            }
        }

        public SpatialReferenceSystemInfo Srs
        {
            get { return _srs; }
            set
            {
                if (value != _srs)
                {
                    _srs = value;
                    RaisePropertyChanged("Srs");
                }
            }
        }

        public MeasurePath MeasurePath
        {
            get { return _measurePath; }
            internal set
            {
                if (value != _measurePath)
                {
                    _measurePath = value;
                    RaisePropertyChanged("MeasurePath");
                }
            }
        }

        public double AccumulatedDistance
        {
            get { return _accumulatedDistance; }
            internal set
            {
                if (value != _accumulatedDistance)
                {
                    _accumulatedDistance = value;
                    RaisePropertyChanged("AccumulatedDistance");
                }
            }
        }

        /// <summary>
        /// Publicly settable, but MeasurePath overwrites it on its next pass from the collection
        /// order.
        /// </summary>
        public Vertex Previous
        {
            get { return _previous; }
            set
            {
                if (value != _previous)
                {
                    _previous = value;
                    RaisePropertyChanged("Previous");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Vector from the previous point to this one, in Position units, with Srs taking no part.
        /// A previous point (1,1) and this point (4,5) give (3,4), length 5. The first vertex gets
        /// the zero vector.
        /// </summary>
        public Vector CalculateDelta()
        {
            return Previous != null ? Position - Previous.Position : new Vector();
        }

        #endregion
    }
}
