/*
 * Reads speed-limit rules from a CSV file, one rule per line, resolving device, device type and
 * geofence names against the supplied master data. Speeds are read in the active site's unit of
 * speed and converted to the base unit before being stored. Every rule is created enabled and
 * returned in file order, with no de-duplication. A missing name or bad value on any line after
 * the first becomes a FileFormatException with its one-based line number, while such a failure on
 * the first line is skipped as a possible header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Common;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class CsvSpeedLimitRuleImporter : ISpeedLimitRuleImporter
    {
        /// <summary>
        /// Supplies the active site, whose unit of speed is read for every speed value.
        /// </summary>
        private Root _root;

        public CsvSpeedLimitRuleImporter(Root root)
        {
            _root = root;
        }
        // Reads a line of
        //        1                                2                3          4            5               6             7
        // [device name],[device type name],<true/false>,<geofence name>,<speed limit>,[infringement speed],[rule name]
        public List<SpeedLimitRule> Import(string path, MasterData masterData)
        {
            var allLines = File.ReadAllLines(path);
            var fileTime = File.GetLastWriteTimeUtc(path);

            var rules = new List<SpeedLimitRule>();
            for (int i = 0; i < allLines.Length; i++)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(allLines[i])) continue;
                    var s = new SpeedLimitRule {IsEnabled = true};
                    // Five columns are read unconditionally, so a line with fewer than five parts
                    // fails; only the last two columns are optional. Blank columns leave the
                    // matching rule property at its default.
                    var parts = ImporterUtils.SplitAndTrim(allLines[i], _splitChars);
                    var str0 = parts[0];
                    var str1 = parts[1];
                    var str2 = parts[2];
                    var str3 = parts[3];
                    var str4 = parts[4];

                    if (!string.IsNullOrWhiteSpace(str0))
                    {
                        // An unknown name throws ApplicationException, which the catch below turns
                        // into a line-numbered FileFormatException.
                        s.Device1 = FindListEntityByName(masterData.Devices, str0);
                    }
                    if (!string.IsNullOrWhiteSpace(str1))
                    {
                        s.DeviceType1 = FindListEntityByName(masterData.DeviceTypes, str1);
                    }
                    if (!string.IsNullOrWhiteSpace(str2))
                    {
                        s.LoadedVehicleOnly = bool.Parse(str2);
                    }
                    if (!string.IsNullOrWhiteSpace(str3))
                    {
                        s.Geofence = FindTreeEntityByName(masterData.Geofences, str3);
                    }
                    if (!string.IsNullOrWhiteSpace(str4))
                    {
                        double speed = double.Parse(str4);
                        // The file value is taken to be in the site's unit; the rule stores the
                        // converted base-unit value.
                        s.SpeedLimit = _root.ActiveSite.UnitOfSpeed.ConvertToBaseUnit(speed);
                    }
                    if (parts.Length > 5 && !string.IsNullOrWhiteSpace(parts[5]))
                    {
                        double infrSpeed = double.Parse(parts[5]);
                        s.HighSeverityTrigger = _root.ActiveSite.UnitOfSpeed.ConvertToBaseUnit(infrSpeed);
                    }
                    if (parts.Length > 6)
                    {
                        s.Name = parts[6];
                    }

                    rules.Add(s);
                }
                catch (FileFormatException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Ignore invalid first line (may be a header line)
                    if (i > 0) ImporterUtils.ThrowFileFormatException(ex.Message,  i + 1, _format, ex);
                }
            }
            return rules;
        }
        
        private static T FindListEntityByName<T>(IndexedObservableCollection<T, long> collection , string name) where T : ListEntityBase, new()
        {
            // Matches on the exact, case-sensitive name and returns the first match in collection
            // order.
            var rule = collection.FirstOrDefault(ent => ent.Name == name);
            if (rule != null)
            {
                return rule;
            }
            throw new ApplicationException(string.Format("No element found with name '{0}'", name));
        }

        // Find the first tree item that matches the name of the list items
        // Start at the bottom in the name and search up until no match is found then try next item
        private T FindTreeEntityByName<T>(IEnumerable<T> entities, string name) where T : TreeStructuredEntityBase<T>
        {
            // Example: "Pit\Ramp" splits to Pit, Ramp; an entity named Ramp whose parent is named
            // Pit matches, including when Pit itself sits under another node such as Mine.
            string[] split = name.Split(_nameSplitChars);
            foreach (var entity in entities)
            {
                TreeStructuredEntityBase<T> node = entity;
                for (int i = split.Length - 1; i >= 0; i--)
                {
                    // Walking stops at the first mismatch or when the path is longer than the
                    // entity's chain of parents.
                    if (node == null || split[i] != node.Name) break;
                    node = node.Parent;
                    // Reaching the first path part means every part matched.
                    if (i == 0) return entity;
                }
            }
            throw new ApplicationException(string.Format("No element found with name '{0}'", name));
        }

        
        /// <summary>
        /// Shown in error messages and in FileType.
        /// </summary>
        static string _format = "[device name],[device type name],<true/false>,<geofence name>,<speed limit>,[infringement speed],[rule name]";
        static string _fileType = "CSV file " +_format;
        static string _filter = "*.csv";
        char[] _splitChars =  new char[] { ',', ';' };
        char[] _nameSplitChars = new char[] { '_', '\\' };
        public string FileType { get { return _fileType; } }
        public string Filter { get {return _filter;} }
    }
}
