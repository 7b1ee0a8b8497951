/*
 * Two tests of the remote access module that share process-wide state: the active site on
 * Root.Instance, the entry list on RemoteAccessRoot.Instance, and the ServiceLocator provider. The
 * first saves settings through an XML site store and checks that starting RemoteAccessController
 * fills RemoteAccessRoot.Instance.Entries from the active site's file. The second registers an SSH
 * protocol in a Unity container behind the ServiceLocator and executes ConnectCommand on an entry.
 * It then waits for a log file, named by REMOTE_CLIENT_LOG, that the launched client is expected
 * to fill with its arguments, one per line.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.RemoteAccess;
using Xunit;

namespace Sylar.Tests.RemoteAccess
{
    // Root.Instance, RemoteAccessRoot.Instance and the ServiceLocator are process-wide: run apart from other tests.
    [CollectionDefinition("RemoteAccess", DisableParallelization = true)]
    public class RemoteAccessCollection { }

    /// <summary>
    /// Joining the collection defined above runs these tests one after another, with no other test
    /// in parallel.
    /// </summary>
    [Collection("RemoteAccess")]
    public class RemoteAccessTests
    {
        [Fact]
        public void ControllerReadsEntriesSavedForTheActiveSite()
        {
            // A Guid in "N" format (32 hex digits) gives each run its own folder, so earlier runs'
            // site files are never read.
            var sites = new XmlSitesService(Path.Combine(Path.GetTempPath(), "ra-sites-" + Guid.NewGuid().ToString("N")));
            var saved = new RemoteAccessControllerSettings();
            saved.Entries.Add(new RemoteAccessEntry { Name = "Shovel", UnitName = "SH01", Protocol = "SSH", Hostname = "127.0.0.1", Port = 2222, UserName = "op", Password = "pw" });
            sites.Save("Pit", "RemoteAccessController", saved);
            Root.Instance.ActiveSite = new Site { Name = "Pit" };

            // The assertions follow at once, so Start must have loaded the entries by the time it
            // returns.
            new RemoteAccessController(new EventAggregator(), sites).Start();

            // Assert.Single also fails if Entries holds more than this one entry.
            var entry = Assert.Single(RemoteAccessRoot.Instance.Entries);
            // The port is written as 2222u because the values are compared boxed, and a boxed int
            // 2222 does not equal a boxed uint 2222.
            Assert.Equal(new object[] { "Shovel", "SH01", "SSH", "127.0.0.1", 2222u, "op", "pw" },
                new object[] { entry.Name, entry.UnitName, entry.Protocol, entry.Hostname, entry.Port, entry.UserName, entry.Password });
        }

        [Fact]
        public void ConnectCommandStartsTheClientWithTheEntryArguments()
        {
            string log = Path.Combine(Path.GetTempPath(), "ra-client-" + Guid.NewGuid().ToString("N") + ".log");
            // This changes the environment of the whole test process, which child processes
            // started from it receive by default.
            Environment.SetEnvironmentVariable("REMOTE_CLIENT_LOG", log);
            var container = new UnityContainer();
            // The key "SSH" matches the entry's Protocol. The entry sets its own
            // CommandLineFileName to the script, not the executable named here.
            container.RegisterInstance<IRemoteAccessProtocol>("SSH", new CommandLineProtocol("SSH", 22, "putty.exe", "-ssh {user}@{host} -P {port} -pw {password}"));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));
            var entry = new RemoteAccessEntry { Protocol = "SSH", Hostname = "127.0.0.1", Port = 2222, UserName = "op", Password = "pw",
                CommandLineFileName = StandInClient(), CommandLineArgs = "-ssh {user}@{host} -P {port} -pw {password}" };

            RemoteAccessCommands.ConnectCommand.Execute(entry);

            // The client runs in another process, so this polls up to 100 times at 100 ms, about
            // 10 s. If the file never appears, ReadAllLines throws FileNotFoundException.
            for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
            Assert.Equal(new[] { "-ssh", "op@127.0.0.1", "-P", "2222", "-pw", "pw" }, File.ReadAllLines(log));
        }

        /// <summary>
        /// CallerFilePath fills path with this source file's compile-time path, so the source tree
        /// must be present when the test runs.
        /// </summary>
        private static string StandInClient([CallerFilePath] string path = null)
        {
            // From tests/Sylar.Tests/RemoteAccess, the three ".." reach the repository root, where
            // stubs/RemoteClient/remote-client.sh is found.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", "..", "..", "stubs", "RemoteClient", "remote-client.sh"));
        }

        // Site files as XML in a folder per site, for the tests.
        private class XmlSitesService : ISitesService
        {
            private readonly string _folder;
            public XmlSitesService(string folder) { _folder = folder; }

            /// <summary>
            /// With no saved file this returns a fresh T, so a site with nothing saved reads as
            /// default settings.
            /// </summary>
            public T LoadOrNew<T>(string siteName, string id) where T : new()
            {
                string file = Path.Combine(_folder, siteName, id + ".xml");
                if (!File.Exists(file)) return new T();
                using (var stream = File.OpenRead(file)) return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }

            /// <summary>
            /// The site folder is created first because File.Create does not create directories. An
            /// existing file for the same id is overwritten.
            /// </summary>
            public void Save<T>(string siteName, string id, T o)
            {
                Directory.CreateDirectory(Path.Combine(_folder, siteName));
                using (var stream = File.Create(Path.Combine(_folder, siteName, id + ".xml"))) new XmlSerializer(typeof(T)).Serialize(stream, o);
            }

            public void AddSite(string siteName) { throw new NotSupportedException(); }
            public void RemoveSite(string siteName) { throw new NotSupportedException(); }
            public void RenameSite(string currentSiteName, string newSiteName) { throw new NotSupportedException(); }
            /// <summary>
            /// This is true only once Save has created the site's folder.
            /// </summary>
            public bool SiteExist(string siteName) { return Directory.Exists(Path.Combine(_folder, siteName)); }
            public string[] SiteNames { get { return new string[0]; } }
            /// <summary>
            /// The add and remove accessors ignore the handlers, so these events never fire.
            /// </summary>
            public event EventHandler AccessChanged { add { } remove { } }
            public event EventHandler SiteNamesChanged { add { } remove { } }
            public event EventHandler<FileChangedEventArgs> FileChanged { add { } remove { } }
        }
    }
}
