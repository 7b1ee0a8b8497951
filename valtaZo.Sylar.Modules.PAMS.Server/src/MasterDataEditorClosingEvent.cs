/*
 * Prism event whose payload carries only a settable Sender object.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class MasterDataEditorClosingEventArgs
    {
        public object Sender { get; set; }
    }

    public class MasterDataEditorClosingEvent : CompositePresentationEvent<MasterDataEditorClosingEventArgs>
    {
    }
}
