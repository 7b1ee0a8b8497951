using System.Collections.Generic;


namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
	/// Interface for speed limit rule importers.
	/// </summary>
	public interface ISpeedLimitRuleImporter
	{
		string FileType { get; }
		string Filter { get; }
        List<SpeedLimitRule> Import(string fileName, MasterData masterData);
	}
}
