/*
 * Code-behind for a WPF control that lets the user drag design files in, upload them one at a time
 * or all together, and remove them. Every action is forwarded to the injected view model, which
 * also serves as the DataContext that the XAML bindings read. The per-file buttons find the file
 * they act on through the DataContext of their row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// Interaction logic for AddProjectControl.xaml
    /// </summary>
    public partial class AddProjectControl : UserControl
    {
        public AddProjectControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity fills this property when it builds up the control. The view model is stored only
        /// as the DataContext, so the getter returns null whenever the DataContext holds some other
        /// type.
        /// </summary>
        [Dependency]
        public AddProjectControlViewModel Model
        {
            get
            {
                return this.DataContext as AddProjectControlViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            // Delta is positive when the wheel rolls away from the user, so subtracting it scrolls
            // up. One notch of 120 moves the offset by 120. Handling the tunnelling event keeps
            // inner controls from scrolling as well.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        private void FileUpload_Drag(object sender, DragEventArgs e)
        {
            // Only a file-list payload is considered, and CanDrop decides whether its paths are
            // acceptable. A refused drag gets no effect, which shows the no-drop cursor.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var fileList = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (Model.CanDrop(fileList))
                {
                    e.Effects = DragDropEffects.Move;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void FileUpload_Drop(object sender, DragEventArgs e)
        {
            // The dropped paths go straight to AcceptFileDrop.
            var fileList = (string[])e.Data.GetData(DataFormats.FileDrop);
            Model.AcceptFileDrop(fileList);
        }

        private async void UploadAllButton_Click(object sender, RoutedEventArgs e)
        {
            await Model.UploadFilesAsync();
        }

        private async void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the DesignFile of its item row. Status is set before
            // awaiting, so the row shows Uploading at once.
            DesignFile toUpload = (sender as FrameworkElement).DataContext as DesignFile;
            toUpload.Status = DesignFileStatus.Uploading;
            await Model.UploadFile(toUpload);
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // The row's DesignFile is resolved the same way as in the upload handler.
            DesignFile toRemove = (sender as FrameworkElement).DataContext as DesignFile;
            Model.RemoveFile(toRemove);
        }
    }
}
