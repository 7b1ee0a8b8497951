using System;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// A recorded pose of a machine (dozer, grader, excavator): the body and implement poses and the width
	/// of the implement's cutting edge.
	/// </summary>
	public sealed class MachinePose : DataEntityBase
	{
		public DateTime UtcTimestamp { get; set; }

		public int DeviceId { get; set; }

		public Pose? BodyPose { get; set; }

		public Pose? ImplementPose { get; set; }

		public float? ImplementSize { get; set; }

		public byte? FixType { get; set; }

		public byte? Faults { get; set; }

		public byte? Reason { get; set; }

		/// <summary>
		/// Computes the left and right ends of a cutting edge of the given width, centred on the pose and
		/// square to its yaw, tilted by its roll (positive roll lowers the right end). A missing width gives
		/// both ends at the pose.
		/// </summary>
		public static void CalcCuttingEdge(Pose pose, float? implementSize,
			out double leftEast, out double leftNorth, out double leftElevation,
			out double rightEast, out double rightNorth, out double rightElevation)
		{
			double half = (implementSize ?? 0f) / 2.0;
			double yaw = pose.Yaw * Math.PI / 180.0;
			double roll = pose.Roll * Math.PI / 180.0;
			double across = half * Math.Cos(roll);
			double rise = half * Math.Sin(roll);

			// Unit vector pointing to the machine's right: yaw is clockwise from north.
			double rightDirEast = Math.Cos(yaw);
			double rightDirNorth = -Math.Sin(yaw);

			leftEast = pose.East - across * rightDirEast;
			leftNorth = pose.North - across * rightDirNorth;
			leftElevation = pose.Elevation + rise;
			rightEast = pose.East + across * rightDirEast;
			rightNorth = pose.North + across * rightDirNorth;
			rightElevation = pose.Elevation - rise;
		}

		/// <summary>
		/// True when the move from <paramref name="previous"/> to <paramref name="current"/> goes the way the
		/// current pose faces.
		/// </summary>
		public static bool IsMovingForward(Pose previous, Pose current)
		{
			double yaw = current.Yaw * Math.PI / 180.0;
			double dEast = current.East - previous.East;
			double dNorth = current.North - previous.North;
			return dEast * Math.Sin(yaw) + dNorth * Math.Cos(yaw) > 0;
		}
	}
}
