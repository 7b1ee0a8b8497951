/*
 * Holds the key string used to look up the operator message tooltip resource.
 */
namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
    public static class ResourceKeys
    {
        public static string OperatorMessageToolTipKey = "OperatorMessageToolTip";
    }
}
