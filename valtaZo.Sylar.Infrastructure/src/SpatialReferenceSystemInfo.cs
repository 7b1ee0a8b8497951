using System.Windows.Media;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// A spatial reference system that a coordinate transform service knows by its SRID, or a local site
    /// grid: a base system plus an affine transformation from the grid to the base system.
    /// </summary>
    public class SpatialReferenceSystemInfo
    {
        public SpatialReferenceSystemInfo(long srid, string name, string unitAbbreviation, double unitsPerMeter,
            ICoordinateTransformService coordinateTransformService)
        {
            Srid = srid;
            BaseName = name;
            UnitAbbreviation = unitAbbreviation;
            UnitsPerMeter = unitsPerMeter;
            CoordinateTransformService = coordinateTransformService;
            BaseSrs = this;
        }

        public SpatialReferenceSystemInfo(SpatialReferenceSystemInfo baseSrs, Matrix affineTransformation, string localName)
            : this(baseSrs.Srid, baseSrs.BaseName, baseSrs.UnitAbbreviation, baseSrs.UnitsPerMeter, baseSrs.CoordinateTransformService)
        {
            BaseSrs = baseSrs;
            UseAffineTransformation = true;
            AffineTransformation = affineTransformation;
            LocalName = localName;
        }

        public long Srid { get; }

        /// <summary>
        /// The system itself, or the base system of a site grid.
        /// </summary>
        public SpatialReferenceSystemInfo BaseSrs { get; }

        public string BaseName { get; }

        public string UnitAbbreviation { get; }

        public double UnitsPerMeter { get; }

        public bool UseAffineTransformation { get; }

        /// <summary>
        /// Maps site grid coordinates to the base system (identity unless <see cref="UseAffineTransformation"/>).
        /// </summary>
        public Matrix AffineTransformation { get; } = Matrix.Identity;

        public string LocalName { get; }

        public ICoordinateTransformService CoordinateTransformService { get; }

        public override string ToString() => UseAffineTransformation ? LocalName : BaseName;
    }
}
