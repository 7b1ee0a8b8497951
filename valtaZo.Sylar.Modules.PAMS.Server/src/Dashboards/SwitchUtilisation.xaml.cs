/*
 * Code-behind for a user control that takes a Unity container through its constructor, stores it
 * in a read-only field and then builds its XAML-defined content.
 */
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    /// <summary>
    /// Interaction logic for SwitchUtilisation.xaml
    /// </summary>
    public partial class SwitchUtilisation : UserControl
    {
        private readonly IUnityContainer _container;

        public SwitchUtilisation(IUnityContainer container)
        {
            _container = container;

            InitializeComponent();
        }
    }
}
