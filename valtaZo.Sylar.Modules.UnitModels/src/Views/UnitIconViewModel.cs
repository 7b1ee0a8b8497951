/*
 * Chooses the resource key for a unit's icon in three steps: a per-unit key made from site and
 * unit name, then a key for the unit's device category, then the default icon key. Each candidate
 * except the last is accepted only if the loader's merged dictionary contains it. This lets a
 * custom XAML file override one unit or a whole category. The base class turns the chosen key into
 * the Resource that the view binds to.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using System;

namespace valtaZo.Sylar.Modules.UnitModels.Views
{
    public class UnitIconViewModel : UnitResourceViewModel
    {
        public UnitIconViewModel(ResourceLoader resourceLoader)
            : base(resourceLoader)
        {
        }

        protected override string GetResourceKey(Unit unit)
        {
            // For site "North" and unit "T12" this gives "North.T12.icon", which only a custom
            // file would define.
            var key = $"{unit.Site.Name}.{unit.Name}.icon";

            if (ResourceLoader.Resources.Contains(key))
            {
                return key;
            }

            // The stored category value is cast to DeviceCategory. A value with no case leaves key
            // as the per-unit key, which already failed the check above, so the method ends at the
            // default icon.
            switch ((DeviceCategory)unit.DeviceCategory)
            {
                case DeviceCategory.HeavyTruck:
                    key = ResourceKeys.HeavyTruckIconKey;
                    break;

                case DeviceCategory.LightVehicle:
                    key = ResourceKeys.LightVehicleIconKey;
                    break;

                // Excavators share the loader icon key.
                case DeviceCategory.Excavator:
                    key = ResourceKeys.LoaderIconKey;
                    break;

                case DeviceCategory.Dozer:
                    key = ResourceKeys.DozerIconKey;
                    break;

                case DeviceCategory.Dragline:
                    key = ResourceKeys.DragLineIconKey;
                    break;

                case DeviceCategory.Shovel:
                    key = ResourceKeys.RopeShovelIconKey;
                    break;

                case DeviceCategory.LightingPlant:
                    key = ResourceKeys.LightingPlantIconKey;
                    break;

                case DeviceCategory.Person:
                    key = ResourceKeys.PersonIconKey;
                    break;

                case DeviceCategory.Repeater:
                    // Within the repeater category, device model 2 takes the office icon and every
                    // other model takes the repeater icon.
                    if (unit.DeviceModel == 2)
                    {
                        key = ResourceKeys.OfficeIconKey;
                    }
                    else
                    {
                        key = ResourceKeys.RepeaterIconKey;
                    }
                    break;

                case DeviceCategory.ServiceTruck:
                    key = ResourceKeys.ServiceTruckIconKey;
                    break;

                case DeviceCategory.WaterTruck:
                    key = ResourceKeys.WaterTruckIconKey;
                    break;

                case DeviceCategory.Grader:
                    key = ResourceKeys.GraderIconKey;
                    break;

                case DeviceCategory.Drill:
                    key = ResourceKeys.DrillIconKey;
                    break;

                case DeviceCategory.WheelLoader:
                    key = ResourceKeys.WheelLoaderIconKey;
                    break;

                case DeviceCategory.WheelDozer:
                    key = ResourceKeys.WheelDozerIconKey;
                    break;

                case DeviceCategory.FixedLoader:
                    key = ResourceKeys.FixedLoaderIconKey;
                    break;

                case DeviceCategory.ArticulatedDumpTruck:
                    key = ResourceKeys.ArticulatedDumpTruckIconKey;
                    break;

                case DeviceCategory.Pump:
                    key = ResourceKeys.PumpIconKey;
                    break;

                case DeviceCategory.Roller:
                    key = ResourceKeys.RollerIconKey;
                    break;

                case DeviceCategory.SurfaceMiner:
                    key = ResourceKeys.SurfaceMinerIconKey;
                    break;

                // Mobile repeaters reuse the plain repeater icon key.
                case DeviceCategory.MobileRepeater:
                    key = ResourceKeys.RepeaterIconKey;
                    break;
            }

            // A category key that no loaded dictionary defines also falls through to the default.
            if (ResourceLoader.Resources.Contains(key))
            {
                return key;
            }

            return ResourceKeys.DefaultIconKey;
        }
    }
}
