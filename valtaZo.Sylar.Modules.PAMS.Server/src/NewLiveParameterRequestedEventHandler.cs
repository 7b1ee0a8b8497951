/*
 * Handler signature for events carrying NewLiveParameterRequestedEventArgs and the sender.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public delegate void NewLiveParameterRequestedEventHandler(object sender, NewLiveParameterRequestedEventArgs e);
}
