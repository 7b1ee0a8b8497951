/*
 * Editor view model for delay code map rules that adds file import to the shared rule editor base.
 * The import command gets every registered importer from the service locator and builds an
 * open-file dialog filter with one entry per importer. It then picks the importer by the position
 * of the filter the user chose. Imported rules are added and committed one at a time to the
 * editable entities collection while a wait status is shown. Any exception ends the import with a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;

using valtaZo.Sylar.Infrastructure;

using valtaZo.Sylar.Modules.PAMS.Server.Data;

using Microsoft.Win32;
using System.Windows;

using Dto = valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.PAMS.DataAccess;
using Microsoft.Practices.ServiceLocation;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class DelayCodeMapRuleEditorViewModel : RuleBaseEditorViewModelBase<Dto.DelayCodeMapRule>
    {
        /// <summary>
        /// Kept for the import, which passes its master data to the chosen importer.
        /// </summary>
        private readonly ServerRoot _serverRoot;

        public DelayCodeMapRuleEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot) 
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.DelayCodeMapRules)
        {
            _serverRoot = serverRoot;

            ImportCommand = new DelegateCommand<Window>(ExecuteImport);
        }

        public DelegateCommand<Window> ImportCommand { get; private set; }

        /// <summary>
        /// Gives the base class the transfer object for an entity, converted through
        /// DelayCodeMapRuleTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(Dto.DelayCodeMapRule entity)
        {
            return DelayCodeMapRuleTranslator.ToDTO(entity);
        }

        private void ExecuteImport(Window ownerWindow)
        {
            try
            {
                var importers = ServiceLocator.Current.GetAllInstances<IDelayCodeMapRuleImporter>();

                OpenFileDialog importDialog = new OpenFileDialog()
                {
                    Filter = CreateFilterString(importers),
                    CheckFileExists = true,
                    Multiselect = false
                };

                bool? result = importDialog.ShowDialog(ownerWindow);

                // Cancelling or closing the dialog gives false or null, and nothing is imported.
                if (result.HasValue && result.Value == true)
                {
                    string path = importDialog.FileName;

                    using (Status status = StatusService.PushStatus(
                        string.Format("Importing from '{0}'", path), 
                        System.Windows.Input.Cursors.Wait))
                    {
                        // FilterIndex is one-based, so index 1 selects the first importer. This
                        // relies on the filter string listing the importers in the same order as
                        // this enumeration.
                        var newEntities = importers.ElementAt(importDialog.FilterIndex - 1).Import(path, _serverRoot.MasterData);

                        if (newEntities != null)
                        {
                            foreach (DelayCodeMapRule ent in newEntities)
                            {
                                Entities.AddNewItem(ent);
                                // Each new item is committed before the next one is added, because
                                // an editable collection view holds only one pending new item at a
                                // time.
                                Entities.CommitNew();
                            }

                            status.AdditionalInfo = string.Format("{0} delay code map rules was added", newEntities.Count());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "iControl Error");
            }
        }

        /// <summary>
        /// Builds description and pattern pairs joined by '|'. For example, importers with FileType
        /// "Text" and Filter "*.txt" and FileType "Sheet" and Filter "*.xls" give
        /// "Text(*.txt)|*.txt|Sheet(*.xls)|*.xls".
        /// </summary>
        private string CreateFilterString(IEnumerable<IDelayCodeMapRuleImporter> importers)
        {
            var builder = new StringBuilder();

            foreach (var importer in importers)
            {
                builder.Append(importer.FileType);
                builder.Append("(");
                builder.Append(importer.Filter);
                builder.Append(")|");
                builder.Append(importer.Filter);
                // Leaves out the separator after the last importer, so the string has no trailing
                // '|'. The check compares importer references.
                if (importer != importers.Last())
                {
                    builder.Append("|");
                }
            }
            return builder.ToString();
        }
    }
}
