/*
 * A window that edits a MapLayerInfo set directly as its DataContext, so bound edits are written
 * to the passed object as they are made. Three commands drive it. Importing a world file fills the
 * layer's bounding box, OK closes with DialogResult true while the form has no validation errors,
 * and Cancel closes. Validation errors, updates from the map grid combo box and bounding box
 * property changes each make the OK command ask CanExecute again, so its enabled state follows the
 * form.
 */
namespace valtaZo.Sylar.Modules.SiteMap.Windows
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Interop;

    using Microsoft.Practices.Prism.Commands;

    using valtaZo.Sylar.Common;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.SiteMap.Infrastructure;

    /// <summary>
    /// Interaction logic for EditLayerDialog.xaml
    /// </summary>
    public partial class EditLayerDialog : Window
    {
        public EditLayerDialog(MapLayerInfo info, IEnumerable<SpatialReferenceSystemInfo> spatialReferenceSystems, Window owner)
        {
            // Checked before anything else, because info.BoundingBox is dereferenced during setup.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            InitializeComponent();

            mapGridsComboBox.ItemsSource = spatialReferenceSystems;

            Info = info;
            // A world-file import changes the bounding box outside the bindings, so this
            // subscription is what makes OK ask CanExecute again in that case.
            info.BoundingBox.PropertyChanged += BoundingBox_PropertyChanged;

            Owner = owner;

            ImportWorldFileCommand = new DelegateCommand(ExecuteImportWorldFile, CanImportWorldFile);
            OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);

            DataContext = info;
        }

        public DelegateCommand ImportWorldFileCommand { get; private set; }
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        
        public MapLayerInfo Info { get; private set; }

        private void ExecuteImportWorldFile()
        {
            // what file format are we working with?
            string fileExtension = System.IO.Path.GetExtension(Info.SourcePath).ToLower();

            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "World Files|*.*";
            dialog.CheckFileExists = true;   
            dialog.Multiselect = false;

            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                try
                {
                    // A world file gives only the pixel size and the origin, so the bitmap's
                    // original width and height are passed too, which lets the helper derive the
                    // full extent into Info.BoundingBox.
                    WorldFileHelper.LoadWorldFile(
                        dialog.FileName, Info.OriginalBitmapWidth, Info.OriginalBitmapHeight, Info.BoundingBox);
                }
                catch (Exception x)
                {
                    // A bad or unreadable world file only produces a message box; the dialog stays
                    // open.
                    MessageBox.Show("Failed to import world file '" + dialog.FileName + "': " + x.Message,
                        "iControl error");
                }
            }
        }

        private bool CanImportWorldFile()
        {
            // Import stays disabled unless both original bitmap dimensions are positive, since no
            // extent can be derived without them.
            return Info.OriginalBitmapHeight > 0 && Info.OriginalBitmapWidth > 0;
        }

        private void ExecuteOk()
        {
            DialogResult = true;
            Close();
        }

        private bool CanExecuteOk()
        {
            // The handlers below ask this again whenever validation, the grid selection or the
            // bounding box changes.
            return !this.FormHasErrors();
        }

        private void ExecuteCancel()
        {
            // Setting DialogResult throws InvalidOperationException unless the window was opened
            // with ShowDialog, so it is only set while the thread is in a modal loop.
            if (ComponentDispatcher.IsThreadModal)
            {
                DialogResult = false;
            }

            Close();
        }

        /// <summary>
        /// Raised by bound controls when a validation error is added or removed.
        /// </summary>
        private void Window_Error(object sender, ValidationErrorEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void mapGridsComboBox_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
        }

        private void BoundingBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
        }
    }
}
