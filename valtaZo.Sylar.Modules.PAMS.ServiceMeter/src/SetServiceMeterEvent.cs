/*
 * Prism pub/sub event whose payload carries a sender and a service meter parameter value.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter {
    using valtaZo.Sylar.Modules.PAMS.Server;

    using Microsoft.Practices.Prism.Events;

    public class SetServiceMeterEventArgs {
        #region Properties

        public object Sender { get; set; }

        public ParameterValue ServiceMeterParameterValue { get; set; }

        #endregion
    }

    public class SetServiceMeterEvent : CompositePresentationEvent<SetServiceMeterEventArgs> { }
}
