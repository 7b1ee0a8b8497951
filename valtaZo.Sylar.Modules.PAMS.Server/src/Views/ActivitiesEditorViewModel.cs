/*
 * Imports activity ("delay code") definitions from a file and merges them into the tree editor's
 * root level. The editor base class supplies the editable tree, the selection and the commit
 * logic. The import command offers one open-file filter per registered IActivityImporter and
 * parses the chosen file with the matching importer. For each imported name that matches an
 * enabled root, it shows a conflict dialog, unless the user has chosen to apply the last answer to
 * all. Old roots are disabled, and the surviving imported entities are added, only after every
 * conflict has been decided.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class ActivitiesEditorViewModel : TreeEditorViewModelBase<Activity>
    {
        /// <summary>
        /// Used to resolve every registered IActivityImporter each time the import command runs.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IStatusService _statusService;

        public ActivitiesEditorViewModel(
            IEventAggregator eventAggregator,
            IUnityContainer container,
            IStatusService statusService,
            IDataService dataService,
            ServerRoot serverRoot)
            : base(eventAggregator, dataService, serverRoot, serverRoot.MasterData.Activities, AccessCode.EditDelayCodes)
        {
            _container = container;
            _statusService = statusService;
            // The command parameter is the window that owns the file dialog.
            this.ImportCommand = new DelegateCommand<Window>(ExecuteImport);
        }

        private void ExecuteImport(Window ownerWindow)
        {
            try
            {
                // Resolves each registered importer. Their order here fixes both the order of
                // filters in the dialog and the index used to pick the importer later.
                var importers = _container.ResolveAll<IActivityImporter>();
                // Builds a dialog filter with one "Label(pattern)|pattern" pair per importer,
                // joined by "|". For example, two importers give
                // "CSV(*.csv)|*.csv|Excel(*.xlsx)|*.xlsx".
                StringBuilder filter = new StringBuilder();
                foreach (var importer in importers)
                {
                    filter.Append(importer.FileType);
                    filter.Append("(");
                    filter.Append(importer.Filter);
                    filter.Append(")|");
                    filter.Append(importer.Filter);
                    if (importer != importers.Last())
                        filter.Append("|");
                }
                // Strips a trailing separator if one is left, because the dialog rejects a filter
                // string that ends in "|".
                if (filter.Length > 0 && filter[filter.Length - 1] == '|')
                    filter.Remove(filter.Length - 1, 1);
                OpenFileDialog dialog = new OpenFileDialog
                {
                    Filter = filter.ToString(),
                    CheckFileExists = true,
                    Multiselect = false
                };
                if (dialog.ShowDialog(ownerWindow) == true)
                {
                    string fileName = dialog.FileName;
                    // FilterIndex is 1-based, so subtracting one selects the importer whose filter
                    // the user had active. A null result means there is nothing to import, and the
                    // tree is left untouched.
                    var activities = importers.ElementAt(dialog.FilterIndex - 1).Import(fileName);
                    if (activities != null)
                    {
                        using (var status = _statusService.PushStatus("Importing from '" + fileName + "'", Cursors.Wait))
                        {
                            // The conflict count only considers enabled root-level entities with
                            // an identical name. It is decremented after each answered dialog, so
                            // the dialog can show how many conflicts remain.
                            var vm = new ResolveConflictsViewModel
                            {
                                NumberOfConflicts = activities
                                    .Where(g => _rootCollection.Any(entityVm => entityVm.Entity.IsEnabled && entityVm.Entity.Name == g.Name))
                                    .Count(),
                                EntityName = "delay code"
                            };
                            List<TreeStructuredEntityViewModel<Activity>> oldEntitiesToDisable
                                = new List<TreeStructuredEntityViewModel<Activity>>();
                            // Conflicts are checked against the tree as it was before the import,
                            // since nothing is added or disabled until this loop ends. Two
                            // imported entities therefore never conflict with each other.
                            foreach (var newEntity in activities)
                            {
                                newEntity.IsEnabled = true;
                                var oldEntityVM = _rootCollection
                                    .FirstOrDefault(entityVm => entityVm.Entity.IsEnabled && entityVm.Entity.Name == newEntity.Name);
                                if (oldEntityVM != null)
                                {
                                    // After the user picks "apply to all", later conflicts reuse
                                    // the same AddNew, DisableOld and CopyAttributes choices
                                    // without asking again.
                                    if (!vm.ApplyToAll)
                                    {
                                        vm.NewEntity = newEntity;
                                        vm.OldEntity = oldEntityVM.Entity;
                                        if (new ResolveConflictsWindow(vm) { Topmost = true }.ShowDialog() != true)
                                        {
                                            // Cancelling returns before anything is disabled or
                                            // added, so the tree stays unchanged.
                                            status.Finish("Canceled");
                                            return;
                                        }
                                        --vm.NumberOfConflicts;
                                    }
                                    // A rejected imported entity is marked disabled, which keeps
                                    // it out of the trees built below while it still counts as
                                    // read.
                                    if (!vm.AddNew)
                                        newEntity.IsEnabled = false;
                                    if (vm.DisableOld)
                                        oldEntitiesToDisable.Add(oldEntityVM);
                                    if (vm.CopyAttributes)
                                        newEntity.Code = oldEntityVM.Entity.Code;
                                }
                            }
                            // Disabling cascades to each descendant of a replaced root.
                            foreach (var oldEntityVM in oldEntitiesToDisable)
                                RecursivelyDisableEntities(oldEntityVM);
                            // Only enabled imported entities are turned into trees and appended as
                            // roots. Refreshing the view then applies the sort and the disabled
                            // filter to them.
                            foreach (var newEntityVM in TreeStructuredEntityViewModel<Activity>
                                .BuildTrees(activities.Where(g => g.IsEnabled)))
                            {
                                _rootCollection.Add(newEntityVM);
                            }
                            this.Roots.Refresh();
                            status.AdditionalInfo = String.Format("Read {0} delay codes, {1} was added",
                                activities.Count(),
                                activities.Where(g => g.IsEnabled).Count());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during resolving, parsing or merging is only shown to the user, and
                // the import stops at that point.
                MessageBox.Show(ex.Message, "iControl Error");
            }
        }

        /// <summary>
        /// Called by the base commit loop to turn each changed Activity into the DTO sent to the
        /// data service.
        /// </summary>
        protected override global::valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(Activity entity)
        {
            return ActivityTranslator.ToDTO(entity);
        }

        public DelegateCommand<Window> ImportCommand { get; }
    }
}
