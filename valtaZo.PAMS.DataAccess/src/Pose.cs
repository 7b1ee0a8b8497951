namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// Position (grid north, east, elevation in metres) and attitude (yaw clockwise from grid north, pitch,
	/// roll, in degrees) of a machine body or implement.
	/// </summary>
	public struct Pose
	{
		public double North { get; set; }

		public double East { get; set; }

		public float Elevation { get; set; }

		public float Yaw { get; set; }

		public float Pitch { get; set; }

		public float Roll { get; set; }
	}
}
