using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Interaction logic for DesignFileNavigatorHeader.xaml
    /// </summary>
    public partial class DesignFileNavigatorHeader : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignFileNavigatorHeader"/> class.
        /// </summary>
        public DesignFileNavigatorHeader()
        {
            InitializeComponent();

            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        [Dependency]
        public DesignFileNavigatorHeaderViewModel Model
        {
            get { return DataContext as DesignFileNavigatorHeaderViewModel; }
            set { DataContext = value; }
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }
    }
}
