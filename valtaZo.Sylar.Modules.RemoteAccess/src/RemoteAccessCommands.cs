/*
 * Exposes a shared command that connects a remote-access entry. It takes, from every
 * IRemoteAccessProtocol the service locator returns, the first whose ProtocolName equals the
 * entry's Protocol, and hands it the entry's command line, host, port and credentials. Any failure
 * is reported in a message box.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    public static class RemoteAccessCommands
    {
        /// <summary>
        /// Connects an entry through the registered protocol named by its Protocol.
        /// </summary>
        public static DelegateCommand<RemoteAccessEntry> ConnectCommand { get; } = new DelegateCommand<RemoteAccessEntry>(ExecuteConnect, entry => entry != null);

        /// <summary>
        /// A missing protocol is thrown inside the try, so it reaches the same message box as a
        /// failed connection. No exception escapes the command.
        /// </summary>
        private static void ExecuteConnect(RemoteAccessEntry entry)
        {
            // The name comparison is ordinal and case-sensitive. If two protocols share a name,
            // the first one returned wins.
            var protocol = ServiceLocator.Current.GetAllInstances<IRemoteAccessProtocol>().FirstOrDefault(p => p.ProtocolName == entry.Protocol);
            try
            {
                if (protocol == null)
                    throw new InvalidOperationException("Unknown remote access protocol '" + entry.Protocol + "'.");
                protocol.Connect(entry.CommandLineFileName, entry.CommandLineArgs, entry.Hostname, entry.Port, entry.UserName, entry.Password);
            }
            catch (Exception ex)
            {
                ShowError(entry, ex);
            }
        }

        private static void ShowError(RemoteAccessEntry entry, Exception ex)
        {
            MessageBox.Show("Failed to connect '" + entry.Name + "': " + ex.Message, "iControl Error");
        }
    }
}
