/*
 * Rule editor for fixed-object proximity rules. It supplies the generic rule editor base with the
 * server root's FixedObjectProximitiRules collection. When committing, it turns each changed rule
 * into a transfer object with FixedObjectProximitiRuleTranslator.
 */
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class FixedObjectProximitiRulesEditorViewModel
        : RuleBaseEditorViewModelBase<FixedObjectProximitiRule>
    {
        #region Constructor

        public FixedObjectProximitiRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.FixedObjectProximitiRules)
        {
            // The base constructor has already cleared the sort descriptions, so rows stay in the
            // order they were copied from master data.
            Entities.SortDescriptions.Clear();
        }

        #endregion

        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(FixedObjectProximitiRule entity)
        {
            return FixedObjectProximitiRuleTranslator.ToDTO(entity);
        }
    }
}
