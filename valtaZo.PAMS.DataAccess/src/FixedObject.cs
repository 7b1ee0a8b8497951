/*
 * Master-data record for a placed fixed object: optional spatial model, position, altitude and
 * yaw, pitch and roll. Each setter also marks its field as changed, and ToSyncXElement adds an
 * attribute only for marked fields, so untouched values are not sent. The marks are never cleared
 * here, so a later write sends every field set before.
 */
namespace valtaZo.PAMS.DataAccess
{
	using valtaZo.PAMS.DataAccess.Sync;
	using System.Xml.Linq;

	public class FixedObject : ListEntityBase
	{
		private int? _spatialModelId;
		private double _latitudeDegrees;
		private double _longitudeDegrees;
		private double _altitude;
		private double _yaw;
		private double _pitch;
		private double _roll;
		private bool _commitSpatialModelId;
		private bool _commitLatitude;
		private bool _commitLongitude;
		private bool _commitAltitude;
		private bool _commitYaw;
		private bool _commitPitch;
		private bool _commitRoll;

		public int? SpatialModelId
		{
			get { return _spatialModelId; }
			set 
			{
				_spatialModelId = value;
				_commitSpatialModelId = true;
			}
		}

		public double LatitudeDegrees
		{
			get { return _latitudeDegrees; }
			set
			{
				_latitudeDegrees = value;
				_commitLatitude = true;
			}
		}

		public double LongitudeDegrees
		{
			get { return _longitudeDegrees; }
			set 
			{
				_longitudeDegrees = value;
				_commitLongitude = true;
			}
		}

		public double Altitude
		{
			get { return _altitude; }
			set
			{
				_altitude = value;
				_commitAltitude = true;
			}
		}

		public double Yaw
		{
			get { return _yaw; }
			set
			{
				_yaw = value;
				_commitYaw = true;
			}
		}

		public double Pitch
		{
			get { return _pitch; }
			set
			{
				_pitch = value;
				_commitPitch = true;
			}
		}

		public double Roll
		{
			get { return _roll; }
			set
			{
				_roll = value;
				_commitRoll = true;
			}
		}
		
		public override void ToSyncXElement(SyncXElement xelm)
		{
			base.ToSyncXElement(xelm);

			xelm.Name = (XName)"fixedobject";
			// A spatial model id set to null is still marked, so null is passed to AddAttribute.
			if (_commitSpatialModelId)
			{
				xelm.AddAttribute("spatialmodelid", _spatialModelId);
			}
			if (_commitLatitude)
			{
				xelm.AddAttribute("latitude", _latitudeDegrees);
			}
			if (_commitLongitude)
			{
				xelm.AddAttribute("longitude", _longitudeDegrees);
			}
			if (_commitAltitude)
			{
				xelm.AddAttribute("altitude", _altitude);
			}
			// Orientation is held in radians and written in degrees, so a yaw of π/2 goes out as
			// 90. Latitude, longitude and altitude are written as held.
			if (_commitYaw)
			{
				xelm.AddAttribute("yaw", RadiansToDegrees(_yaw));
			}
			if (_commitPitch)
			{
				xelm.AddAttribute("pitch", RadiansToDegrees(_pitch));
			}
			if (_commitRoll)
			{
				xelm.AddAttribute("roll", RadiansToDegrees(_roll));
			}
		}

		static double RadiansToDegrees(double radians)
		{
			// Divides by π and then multiplies by 180; for example π/4 gives 45.
			return radians / System.Math.PI * 180;
		}
	}
}
