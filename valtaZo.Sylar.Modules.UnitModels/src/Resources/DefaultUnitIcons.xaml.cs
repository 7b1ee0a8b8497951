/*
 * The constructor loads this dictionary's resources from its XAML markup.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.UnitModels.Resources
{
    public partial class DefaultUnitIcons : ResourceDictionary
    {
        public DefaultUnitIcons()
        {
            InitializeComponent();
        }
    }
}
