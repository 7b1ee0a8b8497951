/*
 * Contract for a remote-access protocol. It connects using an entry's command line, host, port and
 * credentials, and supplies the defaults that the settings editor copies into entries.
 */
namespace valtaZo.Sylar.Modules.RemoteAccess
{
    public interface IRemoteAccessProtocol
    {
        void Connect(string commandLineFileName, string commandLineArgs, string hostname, uint port, string userName, string password);
        string ProtocolName { get; }
        uint DefaultPort { get; }
        string DefaultCommandLineFileName { get; }
        string DefaultCommandLineArgs { get; }
    }
}
