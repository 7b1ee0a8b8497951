/*
 * Loads its XAML resources on construction; Module merges it into application resources.
 */
using System.Windows;

namespace valtaZo.Sylar.Modules.UnitModels.Resources
{
    public partial class UnitModelsResourceDictionary : ResourceDictionary
    {
        public UnitModelsResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
