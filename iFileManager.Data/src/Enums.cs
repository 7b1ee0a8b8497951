/*
 * Enumerations shared by the request and response types; in each one the first member is the zero
 * value and so the default.
 */
namespace iFileManager.Data
{
    public enum DeviceType
    {
        Unknown,
        Excavator,
        Bulldozer,
        Truck, 
        Grader
    }

    public enum Status
    {
        Any,
        Active,
        Deleted
    }

    public enum ActionStatus
    {
        Unknown,//0
        Success,//1
        Warning,//2
        Information,//3
        Error //4
    }
}
