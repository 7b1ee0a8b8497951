/*
 * Lists the kinds of device that can report an update, stored as a byte so every value must fall
 * between 0 and 255.
 */
namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Represents the type of 'servant' that reported an update.
    /// </summary>
    public enum DeviceCategory : byte
    {
        Reserved = 0,
        PamsServer = 1,
        HeavyTruck = 2,
        LightVehicle = 3,
        Excavator = 4,
        Dozer = 5,
        Dragline = 6,
        Shovel = 7,
        StackerReclaimer = 8,
        LightingPlant = 9,
        Person = 10,
        FixedStructure = 11,
        Application = 12,
        ServiceTruck = 13,
        WaterTruck = 14,
        Grader = 15,
        MeterOrSensor = 16,
        Drill = 17,
        WheelLoader = 18,
        WheelDozer = 19,
        Scraper = 20,
        FixedLoader = 21,
        ArticulatedDumpTruck = 22,
        Repeater = 23,
        MobileRepeater = 24,
        Pump = 25,
        Roller = 26,
        SurfaceMiner = 27,
        /// <summary>
        /// Unknown takes 255, the largest byte value, which leaves 28 to 254 unassigned between it
        /// and SurfaceMiner.
        /// </summary>
        Unknown = 255
    }
}
