/*
 * A protocol whose client is an external program. Connect starts the program with the arguments
 * after putting the host, port, user and password in place of {host}, {port}, {user} and
 * {password}.
 */
using System.Diagnostics;
using System.Globalization;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    public class CommandLineProtocol : IRemoteAccessProtocol
    {
        public CommandLineProtocol(string protocolName, uint defaultPort, string defaultCommandLineFileName, string defaultCommandLineArgs)
        {
            ProtocolName = protocolName;
            DefaultPort = defaultPort;
            DefaultCommandLineFileName = defaultCommandLineFileName;
            DefaultCommandLineArgs = defaultCommandLineArgs;
        }

        public string ProtocolName { get; }
        public uint DefaultPort { get; }
        public string DefaultCommandLineFileName { get; }
        public string DefaultCommandLineArgs { get; }

        public void Connect(string commandLineFileName, string commandLineArgs, string hostname, uint port, string userName, string password)
        {
            string args = (commandLineArgs ?? string.Empty)
                .Replace("{host}", hostname)
                .Replace("{port}", port.ToString(CultureInfo.InvariantCulture))
                .Replace("{user}", userName)
                .Replace("{password}", password);
            Process.Start(commandLineFileName, args);
        }

        public override string ToString()
        {
            return ProtocolName;
        }
    }
}
