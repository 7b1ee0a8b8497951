/*
 * Handler signature for events carrying MasterDataChangedEventArgs and the sender.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public delegate void MasterDataChangedEventHandler(object sender, MasterDataChangedEventArgs e);

}
