using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
    /// <summary>
    /// Interaction logic for PamsLightingPlantTableView.xaml
    /// </summary>
    partial class PamsLightingPlantTableView : UserControl, IProvideHeader
    {
        //
        // Constructor(s)
        //
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PamsLightingPlantTableView" /> class.
        /// </summary> 
        public PamsLightingPlantTableView()
        {
            InitializeComponent();
        }

        //
        // Methods
        //
        
        private void unit_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dataContext = ((FrameworkElement) sender).DataContext as PamsLightingPlant;
            if (e.ClickCount <= 1 || dataContext.Device.Unit == null)
                return;
            Infrastructure.Commands.ActivateCommand.Execute(dataContext.Device.Unit, null);
        }

        //
        // Properties
        //
        
        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        [Dependency]
        public PamsLightingPlantTableViewModel Model
        {
            get => DataContext as PamsLightingPlantTableViewModel;
            set => DataContext = value;
        }

        //
        // IProvideHeader Members
        //
        
        /// <summary>
        /// Gets the header info.
        /// </summary>
        public object HeaderInfo
        {
            get => "PAMS Lighting Plants";
        }
    }
}
