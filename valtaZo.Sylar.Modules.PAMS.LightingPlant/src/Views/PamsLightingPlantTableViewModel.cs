using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
    /// <summary>
    /// The PAMS Lighting Plant Table View Model
    /// </summary>
    class PamsLightingPlantTableViewModel
    {
        //
        // Constructor(s)
        //
        
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PamsLightingPlantTableViewModel"/> class.
        /// </summary> 
        public PamsLightingPlantTableViewModel()
        {
        }

        //
        // Properties
        //
        
        /// <summary>
        /// Gets the Lighting Plants from the
        /// <see cref="PamsLightingPlantRoot"/>
        /// </summary>
        public ObservableCollection<PamsLightingPlant> LightingPlants
        {
            get => PamsLightingPlantRoot.Instance.LightingPlants;
        }
    }
}
