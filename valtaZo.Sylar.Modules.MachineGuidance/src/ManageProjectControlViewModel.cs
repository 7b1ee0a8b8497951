/*
 * Keeps a sorted list of the model's design files, each paired with the number of assignments that
 * refer to it, and deletes files through the client. ViewLoaded subscribes to the model's file and
 * assignment change events and builds the list. Each of those events rebuilds it until
 * ViewUnloaded unsubscribes. Sorting lives in the ListCollectionViewEx over the private
 * collection, so a rebuild keeps the chosen order.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// The uploaded design projects with their number of assignments, sorted by name, date or assignments; deletes projects on the server.
    /// </summary>
    public class ManageProjectControlViewModel : NotificationObject
    {
        private readonly Model _model;
        private readonly IMachineGuidanceClient _client;
        private readonly ObservableCollection<DesignFileAssignmentViewModel> _projects = new ObservableCollection<DesignFileAssignmentViewModel>();
        private ProjectSortProperty _sortBy;

        public ManageProjectControlViewModel(Model model, IMachineGuidanceClient client)
        {
            _model = model;
            _client = client;
            Projects = new ListCollectionViewEx(_projects);
            // Set through the property so that the initial sort descriptions are installed.
            SortBy = ProjectSortProperty.Name;
        }

        public ListCollectionViewEx Projects { get; }

        public ProjectSortProperty[] SortProperties { get; } = (ProjectSortProperty[])Enum.GetValues(typeof(ProjectSortProperty));

        public ProjectSortProperty SortBy
        {
            get { return _sortBy; }
            set
            {
                _sortBy = value;
                // Runs even when the value is unchanged and always rebuilds the descriptions from
                // scratch.
                Projects.SortDescriptions.Clear();
                if (value == ProjectSortProperty.Date)
                    Projects.SortDescriptions.Add(new SortDescription("File.UtcLastModifiedDate", ListSortDirection.Descending));
                else if (value == ProjectSortProperty.Assignments)
                    Projects.SortDescriptions.Add(new SortDescription(nameof(DesignFileAssignmentViewModel.NumberOfAssignments), ListSortDirection.Descending));
                // File name ascending is always the last key: it is the whole order for Name and
                // the tie-breaker otherwise. For example, Date lists the newest files first and
                // orders two files with equal dates by name.
                Projects.SortDescriptions.Add(new SortDescription("File.FileName", ListSortDirection.Ascending));
                RaisePropertyChanged(nameof(SortBy));
            }
        }

        public void ViewLoaded()
        {
            _model.DesignFilesEntitiesChanged += Model_EntitiesChanged;
            _model.AssignmentEntitiesChanged += Model_EntitiesChanged;
            UpdateProjects();
        }

        public void ViewUnloaded()
        {
            _model.DesignFilesEntitiesChanged -= Model_EntitiesChanged;
            _model.AssignmentEntitiesChanged -= Model_EntitiesChanged;
        }

        public async Task DeleteProjectAsync(DesignFile file)
        {
            // IsDeleting stays set for the whole operation and is reset in finally on every path.
            // The file list is fetched again only when the delete reports success. A
            // FileServerConnectionException is swallowed, and any other exception propagates.
            file.IsDeleting = true;
            try
            {
                if (await _client.DeleteDesignFileAsync(file))
                    await _client.GetDesignFilesAsync();
            }
            catch (FileServerConnectionException)
            {
            }
            finally
            {
                file.IsDeleting = false;
            }
        }

        private void Model_EntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            UpdateProjects();
        }

        private void UpdateProjects()
        {
            // The list is rebuilt from scratch, counting assignments by file Id. For example, a
            // file with two matching assignments shows 2, and one with none shows 0.
            _projects.Clear();
            foreach (var file in _model.DesignFiles)
                _projects.Add(new DesignFileAssignmentViewModel { File = file, NumberOfAssignments = _model.Assignments.Count(a => a.File.Id == file.Id) });
        }
    }
}
