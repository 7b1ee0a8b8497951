/*
 * Prism event whose payload carries only the sending object.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server{
	public class MasterDataPolledEventArgs{
		public object Sender { get; set; }
	}
    public class MasterDataPolledEvent : CompositePresentationEvent<MasterDataPolledEventArgs>
    {
    }
}
