/*
 * Binds the generic rule editor base to the server's auto-logoff rule list, and converts a rule to
 * its transfer object through AutoLogoffRuleTranslator whenever the base asks for one.
 */
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	public class AutoLogoffRulesEditorViewModel : RuleBaseEditorViewModelBase<AutoLogoffRule>
	{
		public AutoLogoffRulesEditorViewModel(
			IEventAggregator eventAggregator,
			IStatusService statusService,
			IDataService dataService,
			ServerRoot serverRoot)
			: base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.AutoLogoffRules)
		{
		}

		protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(AutoLogoffRule entity)
		{
			return AutoLogoffRuleTranslator.ToDTO(entity);
		}
	}
}
