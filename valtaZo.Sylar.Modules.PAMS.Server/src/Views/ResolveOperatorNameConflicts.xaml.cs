/*
 * Shows operators whose names conflict and lets the user pick one to restore. The window uses its
 * view model as DataContext and closes with a DialogResult of false from Close and true from
 * Restore. The view model's RestoreCommand copies the current item of Conflicts into
 * SelectedOperator and is enabled only while that item is an Operator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for ResolveOperatorNameConflicts.xaml
    /// </summary>
    internal partial class ResolveOperatorNameConflicts : Window
    {
        public ResolveOperatorNameConflicts(ResolveOperatorNameConflictsViewModel vm)
        {
            // DataContext is set before InitializeComponent so the XAML bindings find the view
            // model as soon as they are created.
            this.Model = vm;
            this.InitializeComponent();
        }

        public ResolveOperatorNameConflictsViewModel Model
        {
            // Reads back from DataContext, so this returns null if DataContext is later replaced
            // by another type.
            get { return DataContext as ResolveOperatorNameConflictsViewModel; }
            private set { DataContext = value; }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }

    public class ResolveOperatorNameConflictsViewModel : NotificationObject
    {
        private Operator _selected;
        private Operator _current;
        private ListCollectionViewEx _entities;

        public ResolveOperatorNameConflictsViewModel()
        {
            this.RestoreCommand = new DelegateCommand(this.ExecuteRestore, this.CanExecuteRestore);
        }

        /// <summary>
        /// Conflicts must be assigned before the command is queried, because its current item is
        /// read without a null check.
        /// </summary>
        private Boolean CanExecuteRestore()
        {
            return this.Conflicts.CurrentItem is Operator;
        }

        private void ExecuteRestore()
        {
            this.SelectedOperator = this.Conflicts.CurrentItem as Operator;
        }

        public ListCollectionViewEx Conflicts
        {
            get { return _entities; }
            set
            {
                _entities = value;
                this.RaisePropertyChanged("Conflicts");
            }
        }

        public Operator SelectedOperator
        {
            get { return _selected; }
            set
            {
                _selected = value;
            }
        }

        public Operator CurrentOperator
        {
            get { return _current; }
            set
            {
                _current = value;
            }
        }

        public DelegateCommand RestoreCommand { get; private set; }
    }
}
