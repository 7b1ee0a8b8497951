using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Resources
{
    /// <summary>
    /// Interaction logic for PamsLightingPlantResourceDictionary.xaml
    /// </summary>
    public partial class PamsLightingPlantResourceDictionary : ResourceDictionary
    {
        //
        // Constructor(s)
        //
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PamsLightingPlantResourceDictionary"/> class.
        /// </summary> 
        public PamsLightingPlantResourceDictionary()
        {
            InitializeComponent();
            (this["DisplayTimeViewModel"] as Common.DisplayTimeViewModel).ViewLoaded();
        }
    }
}
