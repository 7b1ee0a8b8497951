namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// A point of a geofence boundary, in WGS84 degrees.
	/// </summary>
	public sealed class GeofenceVertex
	{
		public GeofenceVertex()
		{
		}

		public GeofenceVertex(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
}
