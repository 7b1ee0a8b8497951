/*
 * Parses command-line switches into a MapLayerInfo, picks a layer importer and hands both to the
 * import window. Main removes each recognised switch and its values from the argument list, then
 * treats the remaining arguments that don't start with a dash as paths. With one path, the source
 * and settings come from the add-layer dialog. With two paths, they are the source and the
 * destination root. More than two is an error. Importers are the exported concrete types in this
 * assembly that implement ILayerDataImporter. FindImporter picks one by name or by asking each
 * whether it can read the source. Any exception is shown through the usage message box and gives
 * exit code 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.ImportFile
{
    /// <summary>
    /// Converts any kind of mapping layer to the Sylar format.
    /// </summary>
    public class ImportFile
    {
        /// <summary>
        ///   The main application entry point.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // A mutable copy is needed because each switch block removes what it consumed, so the
            // final filter sees only paths and leftovers.
            var arguments = args.ToList();

            try
            {
                ICollection<ILayerDataImporter> importers = GetLayerDataImporters();

                var info = new MapLayerInfo();

                // -l and -? only show information and do not stop processing, so a path given
                // alongside them is still handled below.
                if (arguments.Contains("-l"))
                {
                    ShowListOfImporters(importers);
                    arguments.Remove("-l");
                }

                if (arguments.Contains("-?"))
                {
                    ShowUsage(string.Empty);
                    arguments.Remove("-?");
                }

                // The value follows its switch: for "-s 1234", IndexOf finds the switch, the next
                // element is parsed as the SRID, and RemoveRange drops both elements.
                if (arguments.Contains("-s"))
                {
                    int index = arguments.IndexOf("-s");
                    info.Srid = long.Parse(arguments.ElementAt(index + 1));
                    arguments.RemoveRange(index, 2);
                }

                if (arguments.Contains("-i"))
                {
                    int index = arguments.IndexOf("-i");
                    info.Importer = arguments.ElementAt(index + 1);
                    arguments.RemoveRange(index, 2);
                }

                // The four numbers after -b are passed in order to the BoundingBox constructor,
                // then five elements are removed: the switch plus its values.
                if (arguments.Contains("-b"))
                {
                    int index = arguments.IndexOf("-b");

                    info.BoundingBox = new BoundingBox(
                        double.Parse(arguments.ElementAt(index + 1)),
                        double.Parse(arguments.ElementAt(index + 2)),
                        double.Parse(arguments.ElementAt(index + 3)),
                        double.Parse(arguments.ElementAt(index + 4))
                    );
                    arguments.RemoveRange(index, 5);
                }

                // -f is a flag without a value, so only the switch itself is removed.
                if (arguments.Contains("-f"))
                {
                    int index = arguments.IndexOf("-f");
                    info.ApplyFilter = true;
                    arguments.RemoveRange(index, 1);
                }

                // Anything still starting with a dash, such as an unrecognised switch, is ignored
                // rather than treated as a path. The query is lazy and is evaluated again by each
                // Count and ElementAt call.
                var files = arguments.Where(s => !s.StartsWith("-"));

                // With one path, that path is the destination root. The dialog fills info,
                // including SourcePath, and the import runs only when the dialog returns true, not
                // on false or null.
                if (files.Count() == 1)
                {
                    bool? result = ShowAddLayerDialog(importers, info);

                    if (result == true)
                    {
                        info.Folder = GenerateImportFolderName(info.SourcePath, files.ElementAt(0));
                        Import(FindImporter(importers, info), info);
                    }
                }
                else if (files.Count() == 2)
                {
                    // With two paths, the first is the source file and the second the destination
                    // root.
                    info.SourcePath = files.ElementAt(0);
                    info.Folder = GenerateImportFolderName(info.SourcePath, files.ElementAt(1));
                    Import(FindImporter(importers, info), info);
                }
                else if (files.Count() > 0)
                {
                    // Reached with three or more paths. With no paths the program falls through
                    // and returns 0, so a bare -l or -? run just shows its message.
                    throw new ApplicationException("Invalid arguments: " +
                                                   string.Concat(args.Select(s => " " + s)));
                }
            }
            catch (Exception ex)
            {
                // Failures from long.Parse or double.Parse, a missing switch value, a failed
                // importer lookup and import errors thrown here all end in this message and exit
                // code 1.
                ShowUsage("Error: " + ex.Message);
                return 1;                
            }

            return 0;
        }

        /// <summary>
        /// Matches the interface by its short name through GetInterface and creates each type with
        /// its parameterless constructor, so every exported importer needs one. The resulting array
        /// is what -l lists and what FindImporter searches, in the same order.
        /// </summary>
        private static ICollection<ILayerDataImporter> GetLayerDataImporters()
        {
            return typeof(ImportFile).Assembly.GetExportedTypes().Where(t =>
                                                                        t.IsInterface == false &&
                                                                        t.IsAbstract == false &&
                                                                        t.GetInterface(
                                                                            typeof(ILayerDataImporter).Name) != null).
                Select(t => Activator.CreateInstance(t) as ILayerDataImporter).ToArray();
        }

        /// <summary>
        /// Reads SRID.csv beside the executable, where each line is an SRID, a semicolon and a WKT
        /// definition, and yields only entries whose WKT starts with PROJCS. As an iterator, it
        /// reads the file only when the sequence is first enumerated.
        /// </summary>
        private static IEnumerable<Tuple<long, string>> GetSpatialReferenceSystems()
        {
            string[] lines =
                File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SRID.csv"));

            foreach (string line in lines)
            {
                int separatorIndex = line.IndexOf(';');

                // separatorIndex > 0 skips lines with no semicolon as well as lines that begin
                // with one, which have no SRID before it.
                if (separatorIndex > 0 && line.Substring(separatorIndex + 1, 6) == "PROJCS")
                {
                    long srid = long.Parse(line.Substring(0, separatorIndex));
                    string name = ExtractNameFromWkt(line.Substring(separatorIndex + 1));

                    yield return new Tuple<long, string>(srid, name);
                }
            }
        }

        /// <summary>
        /// Returns the text between the first two double quotes, which in WKT is the object's name:
        /// for PROJCS["Some Zone",GEOGCS[...]] it returns Some Zone.
        /// </summary>
        private static string ExtractNameFromWkt(string wkt)
        {
            if (wkt == null)
            {
                throw new ArgumentNullException("wkt", "is null");
            }

            int firstQuote = wkt.IndexOf('"');
            int secondQuote = wkt.IndexOf('"', firstQuote + 1);

            // With no quote, firstQuote is -1 and the second search from 0 also gives -1, so the
            // test fails and an empty string is returned. A single quote fails the same way,
            // because the second search gives -1.
            if (firstQuote < secondQuote)
            {
                return wkt.Substring(firstQuote + 1, secondQuote - firstQuote - 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the help text with a leading message, which is empty for -? and holds the error
        /// text on failure, and shows it in a message box instead of on a console.
        /// </summary>
        private static void ShowUsage(string message)
        {
            var builder = new StringBuilder();
            builder.AppendLine(message);
            builder.AppendLine("Usage: \n");
            builder.Append("   ");
            builder.Append(AppDomain.CurrentDomain.FriendlyName);
            builder.AppendLine(
                "[-option] [source file] [destination folder] [-i <importer id>] [-s <SRID>]\n\n");
            builder.AppendLine("Options: \n");
            builder.AppendLine("   l : List importers");
            builder.AppendLine("   ? : Show this");
            builder.AppendLine("");
            builder.AppendLine(
                "This application supports the ECW data format and ECWP compression protocols.  Portions of this computer program are copyright ©2007-2010 Erdas Inc. All rights reserved.  Creating compressed files using ECW technology is protected by one or more of U.S. Patent No. 6,201,897, No. 6,442,298 and No. 6,633,688.");
            MessageBox.Show(builder.ToString());
        }

        /// <summary>
        /// Lists each importer by full type name, a form that -i accepts.
        /// </summary>
        private static void ShowListOfImporters(IEnumerable<ILayerDataImporter> importers)
        {
            var builder = new StringBuilder();

            builder.Append("Installed layer data importers (");
            builder.Append(importers.Count());
            builder.AppendLine("):");

            foreach (ILayerDataImporter i in importers)
            {
                builder.AppendLine(i.GetType().FullName);
            }

            MessageBox.Show(builder.ToString());
        }

        /// <summary>
        /// Generates a name for the import destination folder as follows: RootFolder/Source_Filename_UUID
        /// </summary>
        private static string GenerateImportFolderName(string sourcePath, string destinationRootFolder)
        {
            // For source C:\data\map.jp2 and root D:\layers this gives D:\layers\map.jp2_ followed
            // by a new GUID, so each import gets its own folder even for the same file.
            return Path.Combine(destinationRootFolder,
                                Path.GetFileName(sourcePath) + "_" + Guid.NewGuid().ToString());
        }

        private static bool? ShowAddLayerDialog(IEnumerable<ILayerDataImporter> importers, MapLayerInfo info)
        {
            // Spatial reference systems are sorted by name for display. The modal dialog's
            // DialogResult is returned as is.
            IOrderedEnumerable<Tuple<long, string>> minimizedSRSs =
                from srs in GetSpatialReferenceSystems() orderby srs.Item2 select srs;

            var window = new AddLayerDialog(info, importers, minimizedSRSs);

            return window.ShowDialog();
        }

        /// <summary>
        /// Without -i, the first importer whose CanImport accepts the source wins, so array order
        /// decides between importers accepting the same extension. With -i, a full type name is
        /// tried before a short one, so -i Jpeg2000FileImporter matches through the second search.
        /// </summary>
        private static ILayerDataImporter FindImporter(
            IEnumerable<ILayerDataImporter> importers, MapLayerInfo info)
        {
            ILayerDataImporter foundImporter;

            if (String.IsNullOrEmpty(info.Importer))
            {
                foundImporter = importers.FirstOrDefault(i => i.CanImport(info.SourcePath));

                if (foundImporter is null)
                {
                    throw new ApplicationException("No importer capable of importing '" + info.SourcePath + "' found");
                }
            }
            else
            {
                foundImporter = importers.FirstOrDefault(i => i.GetType().FullName == info.Importer);

                if (foundImporter is null)
                {
                    foundImporter = importers.FirstOrDefault(i => i.GetType().Name == info.Importer);
                }

                if (foundImporter is null)
                {
                    throw new ApplicationException("No importer matching name '" + info.Importer + "' found");
                }
            }

            return foundImporter;
        }

        /// <summary>
        /// Starts a WPF application with MainWindow as its main window. Run blocks until that
        /// window closes, and the window performs metadata extraction and the import itself.
        /// </summary>
        private static void Import(ILayerDataImporter importer, MapLayerInfo info)
        {
            var app = new Application();
            var window = new MainWindow(importer, info);
            app.Run(window);
        }
    }
}
