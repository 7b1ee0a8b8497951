/*
 * Holds the single process-wide list of lighting plants, created lazily on first access to
 * Instance. The controller adds and removes entries, and view models and commands find plants in
 * it and watch its change notifications.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    public class PamsLightingPlantRoot
    {
        private static Lazy<PamsLightingPlantRoot> _instance = new Lazy<PamsLightingPlantRoot>(() => new PamsLightingPlantRoot());

        private readonly ObservableCollection<PamsLightingPlant> _lightingPlants = new ObservableCollection<PamsLightingPlant>();

        /// <summary>
        /// Private, so Instance is the only way to reach the list.
        /// </summary>
        private PamsLightingPlantRoot()
        {
        }

        public static PamsLightingPlantRoot Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        public ObservableCollection<PamsLightingPlant> LightingPlants
        {
            get
            {
                return _lightingPlants;
            }
        }
    }
}
