/*
 * Edits the master-data materials tree and imports materials from a file chosen through a dialog
 * whose filter lists every registered importer. Imported materials whose name matches an enabled
 * root entry go through a conflict dialog. Old entries are disabled and new enabled materials are
 * added as roots only after all conflicts are settled. The model also shows a one-time notice the
 * first time a density or waste field is focused with an item selected.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using valtaZo.Sylar.Infrastructure;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class MaterialsEditorViewModel : TreeEditorViewModelBase<Material>
    {
        private readonly IUnityContainer _container;
        private readonly IStatusService _statusService;
        /// <summary>
        /// Makes the historic-report notice appear once for each view model instance.
        /// </summary>
        private bool fieldThatChangesHistoricReportsWarningShown = false;

        public MaterialsEditorViewModel(IEventAggregator eventAggregator, IUnityContainer container, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, dataService, serverRoot, serverRoot.MasterData.Materials, AccessCode.CanAccessMaterialsEditor, true)
        {
            _container = container;
            _statusService = statusService;

            ImportCommand = new DelegateCommand<Window>(ExecuteImport);
        }

        /// <summary>
        /// Does nothing while no item is selected, so the notice is still pending for the first
        /// real edit.
        /// </summary>
        public void FieldThatChangesHistoricReportsSelected()
        {
            if ((fieldThatChangesHistoricReportsWarningShown == false) && (SelectedItem != null))
            {
                MessageBox.Show("Notice: Changing density and/or waste attribute will influence summary values on historic reports", PamsServerConstants.MasterDataEditorWindowHeader, MessageBoxButton.OK, MessageBoxImage.Hand);
                fieldThatChangesHistoricReportsWarningShown = true;
            }
        }

        public DelegateCommand<Window> ImportCommand { get; private set; }

        /// <summary>
        /// The command parameter is the window that owns the file dialog. Any exception from
        /// resolving, importing or merging is shown in a message box.
        /// </summary>
        private void ExecuteImport(Window ownerWindow)
        {
            try
            {
                // The order of this sequence must match the dialog's FilterIndex, because each
                // importer adds one filter pair.
                IEnumerable<IMaterialImporter> allImporters = _container.ResolveAll<IMaterialImporter>();
                StringBuilder filterBuilder = new StringBuilder();
                // Example: FileType "CSV" with Filter "*.csv" adds "CSV(*.csv)|*.csv|". Every pair
                // ends with a separator.
                foreach (IMaterialImporter importer in allImporters)
                {
                    filterBuilder.Append(importer.FileType);
                    filterBuilder.Append("(");
                    filterBuilder.Append(importer.Filter);
                    filterBuilder.Append(")|");
                    filterBuilder.Append(importer.Filter);
                    filterBuilder.Append("|");
                }
                // Drops the separator left after the last pair.
                filterBuilder.Remove(filterBuilder.Length - 1, 1);

                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = filterBuilder.ToString(),
                    CheckFileExists = true,
                    Multiselect = false
                };

                if (openFileDialog.ShowDialog(ownerWindow) == true)
                {
                    string fileName = openFileDialog.FileName;
                    // FilterIndex is 1-based, so subtracting one picks the importer whose pair was
                    // chosen.
                    IEnumerable<Material> newMaterials = allImporters.ElementAt(openFileDialog.FilterIndex - 1).Import(fileName);
                    // A null result ends the import with no status pushed.
                    if (newMaterials != null)
                    {
                        // The wait-cursor status covers the whole merge. A cancel finishes it as
                        // "Canceled".
                        using (Status storageStatus = _statusService.PushStatus("Importing from '" + fileName + "'", Cursors.Wait))
                        {
                            // Counts imported materials whose name matches an enabled entry in
                            // _rootCollection. The count drops by one after each conflict the user
                            // settles in the dialog.
                            ResolveConflictsViewModel model = new ResolveConflictsViewModel
                            {
                                NumberOfConflicts = (from g in newMaterials where _rootCollection.Any((vm) => vm.Entity.IsEnabled && vm.Entity.Name == g.Name) select g).Count(),
                                EntityName = "material"
                            };
                            // Disabling is deferred until after the loop. A cancel then leaves
                            // existing materials untouched, and later lookups still match old
                            // entries that are about to be disabled.
                            List<TreeStructuredEntityViewModel<Material>> toBeDisabled = new List<TreeStructuredEntityViewModel<Material>>();
                            foreach (Material material in newMaterials)
                            {
                                // Every imported material starts enabled, and a conflict choice
                                // may disable it.
                                material.IsEnabled = true;
                                TreeStructuredEntityViewModel<Material> oldVM = _rootCollection.FirstOrDefault((vm) => vm.Entity.IsEnabled && vm.Entity.Name == material.Name);
                                if (oldVM != null)
                                {
                                    // After ApplyToAll is chosen, the same AddNew, DisableOld and
                                    // CopyAttributes choices apply to the remaining conflicts
                                    // without asking again.
                                    if (!model.ApplyToAll)
                                    {
                                        model.NewEntity = material;
                                        model.OldEntity = oldVM.Entity;
                                        ResolveConflictsWindow resolveConflictsWindow = new ResolveConflictsWindow(model)
                                        {
                                            Topmost = true
                                        };
                                        bool? resolveConflictsResult = resolveConflictsWindow.ShowDialog();
                                        // Anything but a confirmed dialog stops the import before
                                        // any old entry is disabled or any material is added.
                                        if (resolveConflictsResult != true)
                                        {
                                            storageStatus.Finish("Canceled");
                                            return;
                                        }
                                        --model.NumberOfConflicts;
                                    }
                                    // With AddNew off, the material is excluded from the trees
                                    // built below.
                                    if (!model.AddNew)
                                    {
                                        material.IsEnabled = false;
                                    }
                                    if (model.DisableOld)
                                    {
                                        toBeDisabled.Add(oldVM);
                                    }
                                    // Carries the old entry's Code, Density and IsWaste onto the
                                    // imported material, so the settings that affect historic
                                    // reports stay the same.
                                    if (model.CopyAttributes)
                                    {
                                        material.Code = oldVM.Entity.Code;
                                        material.Density = oldVM.Entity.Density;
                                        material.IsWaste = oldVM.Entity.IsWaste;
                                    }
                                }
                            }
                            foreach (TreeStructuredEntityViewModel<Material> vm in toBeDisabled)
                            {
                                RecursivelyDisableEntities(vm);
                            }
                            // Builds trees from the enabled imports only and adds them as roots.
                            // Refreshing Roots then updates the view.
                            foreach (TreeStructuredEntityViewModel<Material> vm in TreeStructuredEntityViewModel<Material>.BuildTrees(newMaterials.Where(g => g.IsEnabled)))
                            {
                                _rootCollection.Add(vm);
                            }
                            Roots.Refresh();
                            // Example: 8 read with 2 conflicts kept out gives "Read 8 materials, 6
                            // was added".
                            storageStatus.AdditionalInfo = $"Read {newMaterials.Count()} materials, {newMaterials.Count(g => g.IsEnabled)} was added";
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
        /// Supplies the base editor with the data-access DTO for a material, built by
        /// MaterialTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(Material entity)
        {
            return Data.MaterialTranslator.ToDTO(entity);
        }
    }
}
