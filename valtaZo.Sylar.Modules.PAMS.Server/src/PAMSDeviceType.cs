using Microsoft.Practices.Prism;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public enum PAMSDeviceType : int
    {
        Undefined = 0,
        PAMSServer,
        HeavyTruck,
        LightVehicle,
        Excavator,
        Dozer,
        Dragline,
        Shovel,
        StackerReclaimer,
        LightingPlant,
        Person,
        FixedStructure, //convention to mean stationary equipment such as a declutch shed or 
        Application,
        ServiceTruck,
        WaterTruck,
        Grader,
        MeterSensor,
        Drill,
        WheelLoader,
        WheelDozer,
        Scraper,
        FixedLoader,
        Pump,
        Weighbridge,
        RoadTruck,
        Backhoe,
        LightDrill,
        Roller,
        SurfaceMiner,
        Trailer,

        Unknown = 255, //most of the time, array index 255 means not specified
    }
}
