/*
 * Maps one row of the "MachinePoseHistory" table, fetched in batches of the token's position batch
 * size, into a MachinePose. Two six-column groups become the body pose and the implement pose
 * through GetPose, and implement size plus three byte codes are read as nullable values.
 */
namespace valtaZo.PAMS.DataAccess.Ic
{
	internal sealed class MachinePoseHistoryProcedure
		: ProcedureBase<MachinePose>
	{
		/// <summary>
		/// The machine block (3–8) and the implement block (9–14) are both ordered north, east,
		/// elevation, yaw, pitch, roll. GetPose relies on that contiguous order.
		/// </summary>
		private const int id_ordinal = 0;
		private const int datetime_ordinal = 1;
		private const int deviceid_ordinal = 2;
		private const int machine_north_ordinal = 3;
		private const int machine_east_ordinal = 4;
		private const int machine_elevation_ordinal = 5;
		private const int machine_yaw_ordinal = 6;
		private const int machine_pitch_ordinal = 7;
		private const int machine_roll_ordinal = 8;
		private const int implement_north_ordinal = 9;
		private const int implement_east_ordinal = 10;
		private const int implement_elevation_ordinal = 11;
		private const int implement_yaw_ordinal = 12;
		private const int implement_pitch_ordinal = 13;
		private const int implement_roll_ordinal = 14;
		private const int implement_size_ordinal = 15;
		private const int fixtype_ordinal = 16;
		private const int faults_ordinal = 17;
		private const int reason_ordinal = 18;

		public MachinePoseHistoryProcedure(SessionToken token)
			: base(token, "MachinePoseHistory", token.PositionBatchSize)
		{
		}

		protected override MachinePose CreateDTO(System.Data.DataTableReader reader, int version)
		{
			// Id, timestamp and device id are read as non-nullable, so those columns are expected
			// to be populated.
			return new MachinePose
			{
				Id = reader.GetInt64(id_ordinal),
				UtcTimestamp = reader.GetUtcDateTime(datetime_ordinal),
				DeviceId = reader.GetInt32(deviceid_ordinal),
				BodyPose = GetPose(reader, machine_north_ordinal),
				ImplementPose = GetPose(reader, implement_north_ordinal),
				ImplementSize = reader.GetNullableFloat(implement_size_ordinal),
				FixType = reader.GetNullableByte(fixtype_ordinal),
				Faults = reader.GetNullableByte(faults_ordinal),
				Reason = reader.GetNullableByte(reason_ordinal)
			};
		}

		/// <summary>
		/// Reads six consecutive columns starting at northOrdinal. For example,
		/// implement_north_ordinal 9 covers columns 9 through 14. If any one of the six is null the
		/// whole pose becomes null, so a partly filled pose is dropped rather than half-populated.
		/// </summary>
		private Pose? GetPose(System.Data.DataTableReader reader, int northOrdinal)
		{
			double? north = reader.GetNullableDouble(northOrdinal);
			double? east = reader.GetNullableDouble(northOrdinal + 1);
			float? elevation = reader.GetNullableFloat(northOrdinal + 2);
			float? yaw = reader.GetNullableFloat(northOrdinal + 3);
			float? pitch = reader.GetNullableFloat(northOrdinal + 4);
			float? roll = reader.GetNullableFloat(northOrdinal + 5);

			if ((north == null)
				|| (east == null)
				|| (elevation == null)
				|| (yaw == null)
				|| (pitch == null)
				|| (roll == null))
				return null;

			return new Pose
			{
				North = north.Value,
				East = east.Value,
				Elevation = elevation.Value,
				Yaw = yaw.Value,
				Pitch = pitch.Value,
				Roll = roll.Value,
			};
		}
	}
}
