/*
 * The constructor fills this dictionary with resources from its XAML markup.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.UnitModels.Resources
{
    public partial class DefaultUnitModels : ResourceDictionary
    {
        public DefaultUnitModels()
        {
            InitializeComponent();
        }
    }
}
