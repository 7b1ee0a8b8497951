using System;
using System.Linq;
using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Sync;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// A geofence entity.
    /// </summary>
    public sealed class Geofence : TreeStructuredEntityBase
    {
        #region Accessors

        private double? _top;
        /// <summary>
        /// The elevation defining the top limit of the geofence.
        /// Negative elevations are below the reference ellipsoid.
        /// This value must be greater than Bottom elevation.
        /// A value of null means unbounded.
        /// </summary>
        public double? Top
        {
            get { return _top; }
            set { _top = value; _commitTop = true; }
        }

        private double? _bottom;
        /// <summary>
        /// The elevation defining the bottom limit of the geofence.
        /// Negative elevations are below the reference ellipsoid.
        /// This value must be less than Top elevation.
        /// A value of null means unbounded.
        /// </summary>
        public double? Bottom
        {
            get { return _bottom; }
            set { _bottom = value; _commitBottom = true; }
        }

        private GeofenceVertex[] _vertices = new GeofenceVertex[0];
        /// <summary>
        /// The co-ordinates defining a loop that describes the boundary of a geofence. If no vertices are provided, 
        /// deepest child geofences occupy the full extent of any parent geofences.
        /// </summary>
        public GeofenceVertex[] Vertices
        {
            get { return _vertices; }
            set { _vertices = value; _commitVertices = true; }
        }

        private long[] _associatedMaterialIds = new long[0];
        /// <summary>
        /// An assignment of no, one or more materials to this geofence. NOTE: This is defined as signed 64 bit integers,
        /// referencing 16-bit unsigned identifiers, and is currently only needed to round-trip valid PDF files.
        /// Materials are only permited at the deepest part of a geofence tree.
        /// </summary>
        public long[] AssociatedMaterialIds
        {
            get { return _associatedMaterialIds; }
            set { _associatedMaterialIds = value; _commitAssociatedMaterialIds = true; }
        }

        private long[] _associatedLoaderIds = new long[0];
        /// <summary>
        /// An assignment of no, one or more loaders to this geofence. NOTE: This is defined as signed 64 bit integers,
        /// referencing 16-bit unsigned identifiers, and is currently only needed to round-trip valid PDF files.
        /// Loaders are only permited at the deepest part of a geofence tree.
        /// </summary>
        public long[] AssociatedLoaderIds
        {
            get { return _associatedLoaderIds; }
            set { _associatedLoaderIds = value; _commitAssociatedLoaderIds = true; }
        }

        private double[] _normalVector = new double[] { 0, 0, 1 };
        /// <summary>
        /// A vector that is normal to the surface of the geofence. Vertical paths are to be measured along this vector.
        /// </summary>
        public double[] NormalVector
        {
            get { return _normalVector; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                if (value.Length != 3)
                    throw new ArgumentOutOfRangeException("value", "Vector must be an instance of double[3]");

                _normalVector = value;
                _commitNormalVector = true;
            }
        } 

        #endregion

        #region Information

        private bool _commitTop;
        private bool _commitBottom;
        private bool _commitVertices;
        private bool _commitAssociatedMaterialIds;
        private bool _commitAssociatedLoaderIds;
        private bool _commitNormalVector;

        public override void ToSyncXElement(SyncXElement xelm)
        {
            base.ToSyncXElement(xelm);
            xelm.Name = "geofence";

            if (_commitTop)
                xelm.AddAttribute("top", _top);

            if (_commitBottom)
                xelm.AddAttribute("bottom", _bottom);

            if (_commitVertices)
                xelm.Add(
                    new XElement("points", (from v in Vertices select new XElement("point", new XAttribute("latitude", v.Latitude), new XAttribute("longitude", v.Longitude)))));

            if (_commitAssociatedLoaderIds)
                xelm.Add(new XElement("loaders", from l in AssociatedLoaderIds select new XElement("loader", new XAttribute("id", l))));

            if (_commitAssociatedMaterialIds)
                xelm.Add(new XElement("materials", from m in AssociatedMaterialIds select new XElement("material", new XAttribute("id", m))));

            if (_commitNormalVector)
            {
                xelm.AddAttribute("nx", _normalVector[0]);
                xelm.AddAttribute("ny", _normalVector[1]);
                xelm.AddAttribute("nz", _normalVector[2]);
            }
        }

        public override MasterEntityBase DeepCopy()
        {
            var geofence = base.DeepCopy() as Geofence;

            if (_vertices != null)
                geofence._vertices = _vertices.Select(v => new GeofenceVertex
                {
                    Latitude = v.Latitude,
                    Longitude = v.Longitude,
                }).ToArray();

            if (_associatedLoaderIds != null)
                geofence._associatedLoaderIds = _associatedLoaderIds.ToArray();

            if (_associatedMaterialIds != null)
                geofence._associatedMaterialIds = _associatedMaterialIds.ToArray();

            if (_normalVector != null)
                geofence._normalVector = _normalVector.ToArray();

            return geofence;
        }
        #endregion
    }
}
