namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Ids of the tag sets whose tags the master data reads as load groups II and defect report actions.
	/// </summary>
	public enum TagsetCodes : long
	{
		FailureReasons = 2,
		DefectActions = 3,
	}
}
