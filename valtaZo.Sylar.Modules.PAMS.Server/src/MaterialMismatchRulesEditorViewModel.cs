/*
 * Binds the shared master-entity editor base to material mismatch rules. The constructor hands the
 * base the rule collection kept in the server root's master data, together with this editor's
 * access code. The one override turns an edited rule into the data-transfer object the base works
 * with, through the rule translator.
 */
#region

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

#endregion

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class MaterialMismatchRulesEditorViewModel : MasterEntityEditorViewModelBase<MaterialMismatchRule>
    {
        #region Constructor

        public MaterialMismatchRulesEditorViewModel(
            IEventAggregator eventAggregator,
            IDataService pamsDataService,
            Sylar.Infrastructure.IStatusService statusService,
            ServerRoot serverRoot
            )
            : base(
                eventAggregator,
                pamsDataService,
                statusService,
                serverRoot,
                serverRoot.MasterData.MaterialMismatchRules
            , AccessCode.MaterialMismatchRulesEditor
            )
        {
            // Runs after the base constructor, so it removes any sort descriptions present at that
            // point and the rules show in the collection's own order.
            Entities.SortDescriptions.Clear();
        }

        #endregion

        #region Overrides

        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto( MaterialMismatchRule entity )
        {
            // The translator builds the DTO from the rule's current values, so the DTO holds
            // whatever edits the rule carries when this is called.
            return MaterialMismatchRuleTranslator.ToDTO( entity );
        }

        #endregion
    }
}
