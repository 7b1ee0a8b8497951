/*
 * Describes a fixed object placed in space: a spatial model, a position given as latitude,
 * longitude and altitude, and an orientation given as yaw, pitch and roll. Each setter stores the
 * new value and raises PropertyChanged only when it differs from the stored one. CopyTo pushes
 * every value into the target through those setters before handing over to ListEntityBase's copy,
 * so the target reports each field that actually changed.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    /// <summary>
    /// XmlRoot sets the root element name to "Cone" only when an instance is serialized as the
    /// document root; as a member of another class, the element name comes from that member
    /// instead.
    /// </summary>
    [XmlRoot("Cone")]
    public class FixedObject : ListEntityBase
    {
        #region Fields

        private SpatialModel _spatialModel;

        private double _latitude;

        private double _longitude;

        private double _altitude;

        private double _yaw;

        private double _pitch;

        private double _roll;
        #endregion

        /// <summary>
        /// Target must be a FixedObject, else the cast yields null and the first assignment throws
        /// NullReferenceException. The spatial model is passed by reference, so both objects then
        /// hold the same SpatialModel instance.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as FixedObject).SpatialModel = _spatialModel;
            (target as FixedObject).Latitude = _latitude;
            (target as FixedObject).Longitude = _longitude;
            (target as FixedObject).Altitude = _altitude;
            (target as FixedObject).Yaw = _yaw;
            (target as FixedObject).Pitch = _pitch;
            (target as FixedObject).Roll = _roll;
            // The base copy runs last, after all seven values here have been set on the target.
            base.CopyTo(target);
        }

        #region Public properties

        #region SpatialModel

        /// <summary>
        /// Gets or sets the SpatialModel property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public SpatialModel SpatialModel
        {
            get { return _spatialModel; }

            // Because of XmlElement(IsNullable = true), a null spatial model is written as an
            // xsi:nil element rather than left out.
            set
            {
                if (value != _spatialModel)
                {
                    _spatialModel = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SpatialModel"));
                }
            }
        }

        #endregion

        #region Latitude

        /// <summary>
        /// Gets or sets the Latitude property.
        /// </summary>
        public double Latitude
        {
            get { return _latitude; }

            set
            {
                // Any double is accepted, with no range check. NaN never equals itself, so
                // assigning NaN raises a notification every time, even when the field already
                // holds NaN. The same holds for every coordinate and angle setter in this class.
                if (value != _latitude)
                {
                    _latitude = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Latitude"));
                }
            }
        }

        #endregion

        #region Longitude

        /// <summary>
        /// Gets or sets the Longitude property.
        /// </summary>
        public double Longitude
        {
            get { return _longitude; }

            set
            {
                if (value != _longitude)
                {
                    _longitude = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Longitude"));
                }
            }
        }

        #endregion

        #region Altitude

        /// <summary>
        /// Gets or sets the Altitude property.
        /// </summary>
        public double Altitude
        {
            get { return _altitude; }

            set
            {
                if (value != _altitude)
                {
                    _altitude = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Altitude"));
                }
            }
        }

        #endregion

        #region Yaw

        /// <summary>
        /// Gets or sets the Yaw property.
        /// </summary>
        public double Yaw
        {
            get { return _yaw; }

            set
            {
                // Angles are stored exactly as given, with no wrapping, so 370 and 10 are distinct
                // values, and switching between them notifies.
                if (value != _yaw)
                {
                    _yaw = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Yaw"));
                }
            }
        }

        #endregion

        #region Pitch

        /// <summary>
        /// Gets or sets the Pitch property.
        /// </summary>
        public double Pitch
        {
            get { return _pitch; }

            set
            {
                if (value != _pitch)
                {
                    _pitch = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Pitch"));
                }
            }
        }

        #endregion

        #region Roll

        /// <summary>
        /// Gets or sets the Roll property.
        /// </summary>
        public double Roll
        {
            get { return _roll; }

            set
            {
                if (value != _roll)
                {
                    _roll = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Roll"));
                }
            }
        }

        #endregion

        #endregion Public properties
    }
}
