/*
 * Holds a geofence point in latitude and longitude and converts it from WGS84 on demand into a
 * location for a given spatial reference system. The converted location is cached against the last
 * SRS instance used, and setting either coordinate discards that cache.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class Vertex : IHaveSpatialLocation
	{
		private double _latitude;
		private double _longitude;
		private Geofence _geofence;

		private SpatialLocation _location;
		private SpatialReferenceSystemInfo _lastSrs;

		public Vertex(double latitude, double longitude, Geofence geofence)
		{
			_latitude = latitude;
			_longitude = longitude;
			_location = SpatialLocation.Unset;
			_lastSrs = null;
			_geofence = geofence;
		}

		public double Latitude
		{
			get { return _latitude; }
			set
			{
				_latitude = value;
				_lastSrs = null;
			}
		}

		public double Longitude
		{
			get { return _longitude; }
			set
			{
				_longitude = value;
				_lastSrs = null;
			}
		}

		public Geofence Geofence
		{
			get { return _geofence; }
		}

		private void UpdateLocation(SpatialReferenceSystemInfo srs)
		{
			_lastSrs = srs;
			_location = SpatialLocation.Unset;

			// The Boolean result is discarded. HasLocation judges success only by whether
			// _location differs from SpatialLocation.Unset.
			_ = srs.CoordinateTransformService.TryConvertFromWgs84(Latitude, Longitude, srs, out _location);
		}

		public bool HasLocation(SpatialReferenceSystemInfo srs)
		{
			// The cache is keyed by reference, so an equal but distinct SRS object still forces a
			// new conversion.
			if (!ReferenceEquals(_lastSrs, srs))
			{
				UpdateLocation(srs);
			}

			return _location != SpatialLocation.Unset;
		}

		public SpatialLocation GetLocation(SpatialReferenceSystemInfo srs)
		{
			if (!ReferenceEquals(_lastSrs, srs))
			{
				UpdateLocation(srs);
			}

			return _location;
		}
	}
}
