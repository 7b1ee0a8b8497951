/*
 * Defines the string keys that the unit view models look up in the loader's merged resource
 * dictionary. There is one icon key and one template key per equipment kind, plus a Default pair
 * used when nothing more specific is found. Icon keys end in ".icon" and template keys in
 * ".template". The view models use the same suffixes for per-unit keys such as "North.T12.icon",
 * built from site and unit name. A custom XAML file can therefore override either a whole kind of
 * equipment or a single unit.
 */
namespace valtaZo.Sylar.Modules.UnitModels
{
    /// <summary>
    /// Holds only static readonly fields, so a referencing assembly reads each value at run time
    /// instead of compiling it in as it would a const. Lookups match these strings exactly, so a
    /// resource file must use the same spelling and case as written here.
    /// </summary>
    public class ResourceKeys
    {
        public static readonly string HeavyTruckIconKey = "HeavyTruck.icon";
        public static readonly string LightVehicleIconKey = "LightVehicle.icon";
        public static readonly string LoaderIconKey = "Loader.icon";
        public static readonly string DozerIconKey = "Dozer.icon";
        public static readonly string DragLineIconKey = "DragLine.icon";
        public static readonly string RopeShovelIconKey = "RopeShovel.icon";
        public static readonly string LightingPlantIconKey = "LightingPlant.icon";
        public static readonly string ServiceTruckIconKey = "ServiceTruck.icon";
        public static readonly string GraderIconKey = "Grader.icon";
        public static readonly string PersonIconKey = "Person.icon";
        public static readonly string OfficeIconKey = "Office.icon";
        public static readonly string RepeaterIconKey = "Repeater.icon";
        public static readonly string WaterTruckIconKey = "WaterTruck.icon";
        public static readonly string DrillIconKey = "Drill.icon";
        public static readonly string WheelLoaderIconKey = "WheelLoader.icon";
        public static readonly string WheelDozerIconKey = "WheelDozer.icon";
        public static readonly string FixedLoaderIconKey = "FixedLoader.icon";
        public static readonly string ArticulatedDumpTruckIconKey = "ArticulatedDumpTruck.icon";
        public static readonly string PumpIconKey = "Pump.icon";
        /// <summary>
        /// The icon key is spelled "SteamRoller.icon" while the matching template key is
        /// "Roller.template", so a resource file must use each spelling as written.
        /// </summary>
        public static readonly string RollerIconKey = "SteamRoller.icon";
        public static readonly string SurfaceMinerIconKey = "SurfaceMiner.icon";
        /// <summary>
        /// Fallback icon key. UnitIconViewModel returns it without checking that any loaded
        /// dictionary defines it.
        /// </summary>
        public static readonly string DefaultIconKey = "Default.icon";

        public static readonly string HeavyTruckTemplateKey = "HeavyTruck.template";
        public static readonly string LightVehicleTemplateKey = "LightVehicle.template";
        public static readonly string LoaderTemplateKey = "Loader.template";
        public static readonly string DozerTemplateKey = "Dozer.template";
        /// <summary>
        /// The field name is spelled Dragline, but the string keeps the "DragLine" casing used by
        /// the icon key.
        /// </summary>
        public static readonly string DraglineTemplateKey = "DragLine.template";
        public static readonly string RopeShovelTemplateKey = "RopeShovel.template";
        public static readonly string LightingPlantTemplateKey = "LightingPlant.template";
        public static readonly string ServiceTruckTemplateKey = "ServiceTruck.template";
        public static readonly string GraderTemplateKey = "Grader.template";
        public static readonly string PersonTemplateKey = "Person.template";
        public static readonly string OfficeTemplateKey = "Office.template";
        public static readonly string RepeaterTemplateKey = "Repeater.template";
        public static readonly string WaterTruckTemplateKey = "WaterTruck.template";
        public static readonly string DrillTemplateKey = "Drill.template";
        public static readonly string WheelLoaderTemplateKey = "WheelLoader.template";
        public static readonly string WheelDozerTemplateKey = "WheelDozer.template";
        public static readonly string FixedLoaderTemplateKey = "FixedLoader.template";
        public static readonly string ArticulatedDumpTruckTemplateKey = "ArticulatedDumpTruck.template";
        public static readonly string PumpTemplateKey = "Pump.template";
        public static readonly string RollerTemplateKey = "Roller.template";
        public static readonly string SurfaceMinerTemplateKey = "SurfaceMiner.template";
        /// <summary>
        /// Fallback template key. UnitMapModelViewModel returns it without checking that any loaded
        /// dictionary defines it.
        /// </summary>
        public static readonly string DefaultTemplateKey = "Default.template";
    }
}
