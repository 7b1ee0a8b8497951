/*
 * Prism event whose payload carries only the sending object.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server{
	public class MasterDataPollRequestEventArgs{
		public object Sender { get; set; }
	}
    public class MasterDataPollRequestEvent : CompositePresentationEvent<MasterDataPollRequestEventArgs>
    {
    }
}
