/*
 * Prism event carrying a single Device, published once per device by the position fix type
 * timeline tool.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ShowPositionFixTypeEvent : CompositePresentationEvent<ShowPositionFixTypeEventArgs>
    {
    }

    public class ShowPositionFixTypeEventArgs
    {
        public Device Device { get; set; }
    }
}
