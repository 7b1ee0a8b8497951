/*
 * Numeric rule kinds with aliases: VehicleProtection and VehicleProtectionRule equal Proximity
 * (4), FixedObjectProximity equals 14, and BrakeOverheating and Overheating equal 18.
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum RuleType
	{
		None = 0,
		Exclusion = 1,
		KeepOut = 2,
		SpeedLimit = 3,
		Proximity = 4,
		VehicleProtection = Proximity,
		VehicleProtectionRule = Proximity,
		CommsMonitoring = 5,
		/// <summary>
		/// No member has value 6; numbering resumes at 7.
		/// </summary>
		ActivityMap = 7,
		DelayCodeMap = 8,
		TargetPayload = 9,
		MaterialDestination = 10,
		AutoLogoff = 11,
		TimeInGeofence = 12,
		MaterialMismatch = 13,
		FixedObjectProximityRule = 14,
		FixedObjectProximity = FixedObjectProximityRule,
		CoastingInNeutral = 15,
		EngineOverspeed = 16,
		EngineUnderspeed = 17,
		BrakeOverheat = 18,
		BrakeOverheating = BrakeOverheat,
		Overheating = BrakeOverheat,
		BodyUpInMotion = 19,
		TransmissionAbuse = 20,
		GearSelection = 21,
		ServiceBrake = 22,
		PayloadOverload = 23
	}
}
