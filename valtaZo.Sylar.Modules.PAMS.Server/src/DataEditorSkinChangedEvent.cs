/*
 * Prism event whose payload carries one settable SkinType value for subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class DataEditorSkinChangedEvent : CompositePresentationEvent<SkinChangedEventArgs>
    {
    }

    public class SkinChangedEventArgs
    {
        public SkinType SkinType { get; set; }
    }
}
