/*
 * Edits the master-data delay code tree and imports delay codes from a file. The importer is
 * picked through the file dialog filter. Each imported code whose name matches an enabled root
 * entry is settled through a conflict dialog. Disabling old entries and adding new roots both wait
 * until every conflict is settled, so cancelling changes nothing. Progress shows as a status with
 * a wait cursor, and any exception becomes a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class DelayCodesEditorViewModel : TreeEditorViewModelBase<DelayCode>
    {
        private readonly IUnityContainer _container;
        private readonly IStatusService _statusService;

        /// <summary>
        /// Gives the base editor the master-data delay code collection and the delay-code editor
        /// access code. The container is kept so that importers are resolved only when an import
        /// runs.
        /// </summary>
        public DelayCodesEditorViewModel(IEventAggregator eventAggregator, IUnityContainer container, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, dataService, serverRoot, serverRoot.MasterData.DelayCodes, AccessCode.CanAccessDelayCodeEditor, true)
        {
            _container = container;
            _statusService = statusService;

            ImportCommand = new DelegateCommand<Window>(ExecuteImport);
        }

        /// <summary>
        /// The command parameter is the window that owns the file dialog.
        /// </summary>
        private void ExecuteImport(Window ownerWindow)
        {
            try
            {
                // Each registered importer adds one Description|pattern pair. Its position in this
                // sequence is what the dialog's FilterIndex selects later.
                IEnumerable<IDelayCodeImporter> allImporters = _container.ResolveAll<IDelayCodeImporter>();
                StringBuilder filterBuilder = new StringBuilder();
                // Example: an importer with FileType "CSV" and Filter "*.csv" adds
                // "CSV(*.csv)|*.csv". Pairs are joined with "|", and no separator follows the last
                // one.
                foreach (IDelayCodeImporter importer in allImporters)
                {
                    filterBuilder.Append(importer.FileType);
                    filterBuilder.Append("(");
                    filterBuilder.Append(importer.Filter);
                    filterBuilder.Append(")|");
                    filterBuilder.Append(importer.Filter);
                    if (importer != allImporters.Last())
                    {
                        filterBuilder.Append("|");
                    }
                }
                // Removes a trailing separator if one is left, since the dialog's filter string
                // cannot end with "|".
                if (filterBuilder.Length > 0 && filterBuilder[filterBuilder.Length - 1] == '|')
                {
                    filterBuilder.Remove(filterBuilder.Length - 1, 1);
                }

                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = filterBuilder.ToString(),
                    CheckFileExists = true,
                    Multiselect = false
                };

                if (openFileDialog.ShowDialog(ownerWindow) == true)
                {
                    string fileName = openFileDialog.FileName;
                    // FilterIndex is 1-based, so choosing the first filter gives index 0 here.
                    // This depends on the importers being listed in the same order as when the
                    // filter was built.
                    IEnumerable<DelayCode> newDelayCodes =
                        allImporters.ElementAt(openFileDialog.FilterIndex - 1).Import(fileName);
                    // A null result ends the import quietly, with no status pushed.
                    if (newDelayCodes != null)
                    {
                        // The status and its wait cursor last for the whole merge. The cancel path
                        // finishes it as "Canceled".
                        using (Status storageStatus = _statusService.PushStatus("Importing from '" + fileName + "'", Cursors.Wait))
                        {
                            // Counts imported codes whose name matches an enabled entry in
                            // _rootCollection. The dialog gets this count, and it drops by one
                            // after each conflict the user settles.
                            ResolveConflictsViewModel model = new ResolveConflictsViewModel
                            {
                                NumberOfConflicts = (from g in newDelayCodes where _rootCollection.Any((vm) => vm.Entity.IsEnabled && vm.Entity.Name == g.Name) select g).Count(),
                                EntityName = "delay code"
                            };
                            // Old entries are only collected here and disabled after the loop. A
                            // cancel partway through then leaves existing codes untouched, and
                            // later name lookups still find them enabled.
                            List<TreeStructuredEntityViewModel<DelayCode>> toBeDisabled = new List<TreeStructuredEntityViewModel<DelayCode>>();
                            foreach (DelayCode delayCode in newDelayCodes)
                            {
                                // Each imported code starts enabled, and settling a conflict may
                                // turn it off.
                                delayCode.IsEnabled = true;
                                TreeStructuredEntityViewModel<DelayCode> oldVM = _rootCollection.FirstOrDefault((vm) => vm.Entity.IsEnabled && vm.Entity.Name == delayCode.Name);
                                if (oldVM != null)
                                {
                                    // Once ApplyToAll is set in the dialog, the choices held in
                                    // the model are reused for every remaining conflict without
                                    // showing the dialog again.
                                    if (!model.ApplyToAll)
                                    {
                                        model.NewEntity = delayCode;
                                        model.OldEntity = oldVM.Entity;
                                        ResolveConflictsWindow resolveConflictsWindow = new ResolveConflictsWindow(model)
                                        {
                                            Topmost = true
                                        };
                                        bool? resolveConflictsResult = resolveConflictsWindow.ShowDialog();
                                        // Closing the dialog without confirming stops the whole
                                        // import, before anything is disabled or added.
                                        if (resolveConflictsResult != true)
                                        {
                                            storageStatus.Finish("Canceled");
                                            return;
                                        }
                                        --model.NumberOfConflicts;
                                    }
                                    // With AddNew off, the imported code stays disabled and is
                                    // left out of the trees built below.
                                    if (!model.AddNew)
                                    {
                                        delayCode.IsEnabled = false;
                                    }
                                    if (model.DisableOld)
                                    {
                                        toBeDisabled.Add(oldVM);
                                    }
                                    // Copies the existing entry's Code onto the imported code.
                                    if (model.CopyAttributes)
                                    {
                                        delayCode.Code = oldVM.Entity.Code;
                                    }
                                }
                            }
                            foreach (TreeStructuredEntityViewModel<DelayCode> vm in toBeDisabled)
                            {
                                RecursivelyDisableEntities(vm);
                            }
                            // Only enabled imports are built into trees and added as roots.
                            // Refreshing Roots afterwards makes the view show them.
                            foreach (TreeStructuredEntityViewModel<DelayCode> vm in TreeStructuredEntityViewModel<DelayCode>.BuildTrees(newDelayCodes.Where(g => g.IsEnabled)))
                            {
                                _rootCollection.Add(vm);
                            }
                            Roots.Refresh();
                            // Example: reading 10 codes and settling 3 conflicts with AddNew off
                            // gives "Read 10 delay codes, 7 was added".
                            storageStatus.AdditionalInfo = $"Read {newDelayCodes.Count()} delay codes, {newDelayCodes.Count(g => g.IsEnabled)} was added";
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
        /// Supplies the base editor with the data-access DTO for an entity, built by
        /// DelayCodeTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(DelayCode entity)
        {
            return Data.DelayCodeTranslator.ToDTO(entity);
        }

        /// <summary>
        /// Bound by the view to its Import button and menu item, with the owner window as the
        /// parameter.
        /// </summary>
        public DelegateCommand<Window> ImportCommand { get; private set; }
    }
}
