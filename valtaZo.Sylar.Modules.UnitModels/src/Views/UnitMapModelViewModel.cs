/*
 * Chooses the template key used to draw a unit on the map, falling back in three steps. First
 * comes a per-unit key built from site and unit name, then the key for the unit's device category,
 * then the default template key. Each of the first two is used only when the loader's merged
 * dictionary contains it. This lets one custom XAML file replace the template for a single unit or
 * for every unit of a category. The base class resolves the key to the Resource the view displays.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.UnitModels.Views
{
    public class UnitMapModelViewModel : UnitResourceViewModel
    {
        public UnitMapModelViewModel(ResourceLoader resourceLoader)
            : base(resourceLoader)
        {
        }

        protected override string GetResourceKey(Unit unit)
        {
            // For site "North" and unit "T12" this gives "North.T12.template".
            var key = $"{unit.Site.Name}.{unit.Name}.template";

            if (ResourceLoader.Resources.Contains(key))
            {
                return key;
            }

            // A category with no case below keeps the per-unit key, which is already known to be
            // missing, so the result becomes the default template.
            switch ((DeviceCategory)unit.DeviceCategory)
            {
                case DeviceCategory.HeavyTruck:
                    key = ResourceKeys.HeavyTruckTemplateKey;
                    break;
 
                case DeviceCategory.LightVehicle:
                    key = ResourceKeys.LightVehicleTemplateKey;
                    break;

                // Excavators use the loader template.
                case DeviceCategory.Excavator:
                    key = ResourceKeys.LoaderTemplateKey;
                    break;

                case DeviceCategory.Dozer:
                    key = ResourceKeys.DozerTemplateKey;
                    break;

                case DeviceCategory.Dragline:
                    key = ResourceKeys.DraglineTemplateKey;
                    break;

                case DeviceCategory.Shovel:
                    key = ResourceKeys.RopeShovelTemplateKey;
                    break;
                    
                case DeviceCategory.LightingPlant:
                    key = ResourceKeys.LightingPlantTemplateKey;
                    break;

                case DeviceCategory.Person:
                    key = ResourceKeys.PersonTemplateKey;
                    break;

                case DeviceCategory.Repeater:
                    // Device model 2 in the repeater category selects the office template; any
                    // other model selects the repeater template.
                    if (unit.DeviceModel == 2)
                    {
                        key = ResourceKeys.OfficeTemplateKey;
                    }
                    else
                    {
                        key = ResourceKeys.RepeaterTemplateKey;
                    }
                    break;

                case DeviceCategory.ServiceTruck:
                    key = ResourceKeys.ServiceTruckTemplateKey;
                    break;

                case DeviceCategory.WaterTruck:
                    key = ResourceKeys.WaterTruckTemplateKey;
                    break;

                case DeviceCategory.Grader:
                    key = ResourceKeys.GraderTemplateKey;
                    break;

                case DeviceCategory.Drill:
                    key = ResourceKeys.DrillTemplateKey;
                    break;

                case DeviceCategory.WheelLoader:
                    key = ResourceKeys.WheelLoaderTemplateKey;
                    break;

                case DeviceCategory.WheelDozer:
                    key = ResourceKeys.WheelDozerTemplateKey;
                    break;

                case DeviceCategory.FixedLoader:
                    key = ResourceKeys.FixedLoaderTemplateKey;
                    break;

                case DeviceCategory.ArticulatedDumpTruck:
                    key = ResourceKeys.ArticulatedDumpTruckTemplateKey;
                    break;

                case DeviceCategory.Pump:
                    key = ResourceKeys.PumpTemplateKey;
                    break;

                case DeviceCategory.Roller:
                    key = ResourceKeys.RollerTemplateKey;
                    break;

                case DeviceCategory.SurfaceMiner:
                    key = ResourceKeys.SurfaceMinerTemplateKey;
                    break;

                // Mobile repeaters share the repeater template.
                case DeviceCategory.MobileRepeater:
                    key = ResourceKeys.RepeaterTemplateKey;
                    break;
            }

            // If no dictionary defines the category template, the default template key is returned
            // instead.
            if (ResourceLoader.Resources.Contains(key))
            {
                return key;
            }

            return ResourceKeys.DefaultTemplateKey;
        }
    }
}
