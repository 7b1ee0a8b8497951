/*
 * Backs the operators editor. While an operator is edited, it runs duplicate checks on name and on
 * login (the Code field). It imports operators from a file through the registered
 * IOperatorImporter services and settles name clashes with existing enabled operators in a dialog.
 * Before changes are accepted, it rejects any enabled, changed operator whose Code is shared by
 * another enabled operator. The duplicate checks set bound flags and resolve through a dialog that
 * reverts or removes the edited entry and enables the chosen existing one.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Viewmodel for OperatorEditorView.
    /// </summary>
    internal class OperatorsEditorViewModel : ListEditorViewModelBase<Operator>
    {
        bool _hasNameDuplicates;
        bool _activeNameExists;
        bool _hasLoginDuplicates;
        bool _activeLoginExistis;

        public OperatorsEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.Operators, AccessCode.ServerOperatorsEdit, true)
        {
            // Import is exposed as a command whose parameter is the owner window for the file
            // dialog.
            ImportCommand = new DelegateCommand<Window>(ExecuteImport);
        }

        private void ExecuteImport(Window ownerWindow)
        {
            try
            {
                // The order in which the importers are enumerated sets the filter order, and so
                // which importer each FilterIndex maps to.
                var importers = ServiceLocator.Current.GetAllInstances<IOperatorImporter>();

                var filter = new StringBuilder();

                // Each importer adds 'FileType(Filter)|Filter', and the pairs are joined by '|'.
                // Example: CSV with '*.csv' and Text with '*.txt' give
                // 'CSV(*.csv)|*.csv|Text(*.txt)|*.txt'.
                foreach (var importer in importers)
                {
                    filter.Append(importer.FileType);
                    filter.Append("(");
                    filter.Append(importer.Filter);
                    filter.Append(")|");
                    filter.Append(importer.Filter);
                    // Comparing with Last() keeps a trailing '|' off the final pair.
                    if (importer != importers.Last())
                        filter.Append("|");
                }


                var dialog = new OpenFileDialog()
                {
                    Filter = filter.ToString(),
                    CheckFileExists = true,
                    Multiselect = false
                };
                var result = dialog.ShowDialog(ownerWindow);
                if (result == true)
                {
                    var fileName = dialog.FileName;
                    // FilterIndex is 1-based, so subtracting one selects the importer whose filter
                    // the user picked. A null result ends the import without any message.
                    var importedEntities = importers.ElementAt(dialog.FilterIndex - 1).Import(fileName);
                    if (importedEntities != null)
                    {
                        using (var status = StatusService.PushStatus("Importing from '" + fileName + "'", Cursors.Wait))
                        {
                            var viewModel = new ResolveConflictsViewModel()
                            {
                                NumberOfConflicts = importedEntities.Where(g => Entities.Cast<Operator>().Any(ent => ent.IsEnabled && ent.Name == g.Name)).Count(),
                                EntityName = "operator"
                            };

                            // Existing operators are only collected here and disabled after the
                            // loop. That way, later imports with the same name still find the
                            // enabled original, and a cancel leaves the existing list unchanged.
                            var disableEntities = new List<Operator>();

                            foreach (var entity in importedEntities)
                            {
                                // Every imported operator starts enabled; from here on, IsEnabled
                                // marks which imports will be added.
                                entity.IsEnabled = true;
                                var existingEntity = Entities.Cast<Operator>().FirstOrDefault(ent => ent.IsEnabled && ent.Name == entity.Name);
                                if (existingEntity != null)
                                {
                                    // conflict
                                    // go with the first name, later on we can set everything to the same value
                                    if (!viewModel.ApplyToAll)
                                    {
                                        viewModel.NewEntity = entity;
                                        viewModel.OldEntity = existingEntity;
                                        var resolveWindow = new ResolveConflictsWindow(viewModel)
                                        {
                                            Topmost = true
                                        };
                                        var resolveResult = resolveWindow.ShowDialog();
                                        if (resolveResult != true)
                                        {
                                            // cancelled
                                            status.Finish("Canceled");
                                            // Cancelling stops the whole import. Nothing has been
                                            // added yet, because adding happens after the loop.
                                            return;
                                        }

                                        --viewModel.NumberOfConflicts;
                                    }

                                    if (!viewModel.AddNew)
                                    {
                                        entity.IsEnabled = false;
                                    }

                                    if (viewModel.DisableOld)
                                    {
                                        disableEntities.Add(existingEntity);
                                    }

                                    if (viewModel.CopyAttributes)
                                    {
                                        // CopyAttributes carries the existing operator's Code over
                                        // to the imported one.
                                        entity.Code = existingEntity.Code;
                                    }
                                }
                            }

                            foreach (var entity in disableEntities)
                            {
                                entity.IsEnabled = false;
                            }

                            // Only imports that are still enabled are added, each one through
                            // AddNewItem followed at once by CommitNew.
                            foreach (var entity in importedEntities.Where(g => g.IsEnabled))
                            {
                                Entities.AddNewItem(entity);
                                Entities.CommitNew();
                            }
                            // Example: 5 operators read, with 2 conflicts answered with AddNew
                            // off, gives 'Read 5 operators, 3 was added'.
                            status.AdditionalInfo = String.Format("Read {0} operators, {1} was added", importedEntities.Count(), importedEntities.Where(g => g.IsEnabled).Count());
                        }   
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from an importer, the dialogs or the adding is shown in a message
                // box instead of being passed on.
                MessageBox.Show(ex.Message, "iControl Error");
            }
        }

        internal void OnNameChanged(string text)
        {
            var currentOperator = Entities.CurrentItem as Operator;
            // No current operator, an unchanged operator or blank text clears only the name
            // warning.
            if (currentOperator == null || !currentOperator.IsChanged || string.IsNullOrWhiteSpace(text))
            {
                NameDuplicates = false;
                return;
            }

            // Names match case-insensitively, with the current operator excluded by reference.
            // ActiveNameExists records whether any of the matches is enabled.
            var duplicates = Entities.SourceCollection.Cast<Operator>()
                                                    .Where(o =>
                                                           string.Equals(o.Name, text, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o != Entities.CurrentItem);

            if (duplicates.Count() > 0)
            {
                NameDuplicates = true;

                if (duplicates.Any(d => d.IsEnabled))
                {
                    ActiveNameExists = true;
                }
                else
                {
                    ActiveNameExists = false;
                }
            }
            else
            {
                NameDuplicates = false;
                ActiveNameExists = false;
            }
        }

        internal void ResolveNameDuplicates()
        {
            var currentOperator = Entities.CurrentItem as Operator;
            if (currentOperator == null || !currentOperator.IsChanged)
                return;

            // Uses the stored Name and excludes by Id, so with an unsaved operator (Id 0), other
            // entries with Id 0 are also left out.
            var duplicates = Entities.SourceCollection.Cast<Operator>()
                                                    .Where(o =>
                                                           string.Equals(o.Name, currentOperator.Name, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o.Id != currentOperator.Id);

            if (ResolveDuplicates(currentOperator, duplicates))
                NameDuplicates = false;
        }

        internal void OnLoginChanged(string text)
        {
            var currentOperator = Entities.CurrentItem as Operator;
            if (currentOperator == null || !currentOperator.IsChanged || string.IsNullOrWhiteSpace(text))
            {
                LoginDuplicates = false;
                return;
            }

            // Login duplicates compare the Code field case-insensitively, with the current
            // operator excluded by reference.
            var duplicates = Entities.SourceCollection.Cast<Operator>()
                                                    .Where(o =>
                                                           string.Equals(o.Code, text, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o != Entities.CurrentItem);
            if (duplicates.Count() > 0)
            {
                LoginDuplicates = true;

                if (duplicates.Any(d => d.IsEnabled))
                {
                    ActiveLoginExists = true;
                }
                else
                {
                    ActiveLoginExists = false;
                }
            }
            else
            {
                LoginDuplicates = false;
                ActiveLoginExists = false;
            }
        }

        internal void ResolveLoginDuplicates()
        {
            var currentOperator = Entities.CurrentItem as Operator;
            if (currentOperator == null || !currentOperator.IsChanged)
                return;

            // Matches on the stored Code and excludes by Id, as ResolveNameDuplicates does.
            var duplicates = Entities.SourceCollection.Cast<Operator>()
                                                    .Where(o =>
                                                           string.Equals(o.Code, currentOperator.Code, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o.Id != currentOperator.Id);

            if (ResolveDuplicates(currentOperator, duplicates))
                LoginDuplicates = false;
        }

        /// <summary>
        /// Same flow as for devices. On OK with a selection, a saved operator is reverted from
        /// _masterDataCollection, or an unsaved one is removed; the chosen operator is then found
        /// by Id, enabled and selected, and the view is refreshed. Returns true only in that case.
        /// </summary>
        private bool ResolveDuplicates(Operator currentOperator, IEnumerable<Operator> duplicates)
        {
            var allOperators = Entities.SourceCollection.Cast<Operator>();

            var resolveOperatorNameConflictsViewModel = new ResolveOperatorNameConflictsViewModel();
            resolveOperatorNameConflictsViewModel.Conflicts = new ListCollectionViewEx(duplicates.ToList());
            resolveOperatorNameConflictsViewModel.CurrentOperator = currentOperator;

            var duplicateWindow = new ResolveOperatorNameConflicts(resolveOperatorNameConflictsViewModel)
            {
                Topmost = true
            };
            var result = duplicateWindow.ShowDialog();

            if (result == true)
            {
                var selectedOperator = resolveOperatorNameConflictsViewModel.SelectedOperator;

                if (selectedOperator != null)
                {
                    if (currentOperator.Id != 0)
                    {
                        var originalOperator = _masterDataCollection.SingleOrDefault(s => s.Id == currentOperator.Id);
                        currentOperator.IsSelected = false;
                        originalOperator.CopyTo(currentOperator);
                    }
                    else
                        Entities.Remove(currentOperator);

                    // The chosen Id must exist in the full list, because the result is used
                    // without a null check.
                    var selectedOpInList = allOperators.SingleOrDefault(s => s.Id == selectedOperator.Id);
                    selectedOpInList.IsEnabled = true;
                    selectedOpInList.IsSelected = true;

                    Entities.Refresh();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts an operator with OperatorTranslator for the data service.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(Operator entity)
        {
            return OperatorTranslator.ToDTO(entity);
        }

        /// <summary>
        /// Throws an exception describing malformed entities in the collection.
        /// </summary>
        /// <param name="entities">the entities</param>
        protected override void ThrowExceptionOnCollectionErrors(IEnumerable<Operator> entities)
        {
            // The base checks run first; if one of them throws, the Code check is never reached.
            base.ThrowExceptionOnCollectionErrors(entities);

            // Only operators that are enabled and changed are checked, but each one is compared
            // against all enabled operators.
            IEnumerable<Operator> changedOperators = entities.Where(e => e.IsEnabled && e.IsChanged);

            List<string> strings = new List<string>();

            foreach (Operator op1 in changedOperators)
            {
                // Code.Equals is exact and case-sensitive, unlike the interactive login check, and
                // it needs a non-null Code on each enabled, changed operator. Example: enabled A
                // (changed, Code '12') and B (unchanged, Code '12') list B once; if both are
                // changed, both are listed.
                IEnumerable<Operator> dups = entities.Where(e => e.IsEnabled &&
                    e != op1 && e.Code.Equals(op1.Code));

                strings.AddRange(dups.Select(e => "Name : " + e.Name + " , Code : " + e.Code));
            }

            // When no codes are shared, the method returns without throwing.
            if (!strings.Any()) return;

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("PAMS Server does not allow two operators to have the same code.");
            stringBuilder.AppendLine("Change codes or disable these elements:");
            foreach (var s in strings)
            {
                stringBuilder.AppendLine(s);
            }

            // The message lists each clashing operator by its name and code.
            throw new InvalidMasterDataException(stringBuilder.ToString());
        }

        public DelegateCommand<Window> ImportCommand { get; private set; }

        public bool NameDuplicates
        {
            get { return _hasNameDuplicates; }
            set
            {
                if (_hasNameDuplicates != value)
                {
                    _hasNameDuplicates = value;
                    RaisePropertyChanged(() => NameDuplicates);
                }
            }
        }

        public bool LoginDuplicates
        {
            get { return _hasLoginDuplicates; }
            set
            {
                if (_hasLoginDuplicates != value)
                {
                    _hasLoginDuplicates = value;
                    RaisePropertyChanged(() => LoginDuplicates);
                }
            }
        }

        public bool ActiveNameExists
        {
            get { return _activeNameExists; }
            set
            {
                if (_activeNameExists != value)
                {
                    _activeNameExists = value;
                    RaisePropertyChanged(() => ActiveNameExists);
                }
            }
        }

        public bool ActiveLoginExists
        {
            get { return _activeLoginExistis; }
            set
            {
                if (_activeLoginExistis != value)
                {
                    _activeLoginExistis = value;
                    RaisePropertyChanged(() => ActiveLoginExists);
                }
            }
        }
    }
}
