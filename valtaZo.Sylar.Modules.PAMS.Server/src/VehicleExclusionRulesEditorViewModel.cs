/*
 * Editor view model for exclusion rules, built on the rule-base editor with the exclusion rule
 * collection from server master data. Unlike the other rule editors here, it takes the status
 * service before the data service, passes no access code and keeps the default sorting.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// ExclusionRule server view model.
	/// </summary>
	public class VehicleExclusionRulesEditorViewModel : RuleBaseEditorViewModelBase<ExclusionRule>
	{
        public VehicleExclusionRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, 
			IDataService dataService, ServerRoot serverRoot)
			: base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.ExclusionRules)
		{
        }

        /// <summary>
        /// Supplies the base with the data-access RuleBase form of an exclusion rule, produced by
        /// its translator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(ExclusionRule entity)
        {
            return ExclusionRuleTranslator.ToDTO(entity);
        }
    }
}
