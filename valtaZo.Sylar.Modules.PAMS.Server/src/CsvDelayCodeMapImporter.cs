/*
 * Turns CSV rows of device name, device type name and delay code name into delay code map rules,
 * resolving each non-blank name against the master data. A blank field leaves that rule property
 * unset, so ",Truck,Fuel_Wait" makes a rule with only a device type and a delay code. An unknown
 * name throws ApplicationException, which is caught per line and rethrown as a FileFormatException
 * with the line number, except on the first line, which is skipped like a header. One enabled rule
 * is returned per accepted line, in file order, with no duplicate check.
 */
using valtaZo.Sylar.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server{
    public class CsvDelayCodeMapImporter : IDelayCodeMapRuleImporter
    {
        private static string _format = "[device name],[device type name],<delay code name>";
        private static string _fileType = "CSV file " + _format;
        private static string _filter = "*.csv";
        private static char[] _splitChars = new char[] { ',', ';' };
        private static char[] _nameSplitChars = new char[] { '_', '\\' };

        #region IDelayCodeMapRuleImporter Members

        public IEnumerable<DelayCodeMapRule> Import(string path, MasterData masterData)
        {
            String[] lines = File.ReadAllLines(path);
            DateTime utcLastModified = File.GetLastWriteTimeUtc(path);

            List<DelayCodeMapRule> rules = new List<DelayCodeMapRule>();

            for (int i = 0; i < lines.Length; ++i)
            {
                try
                {
                    if (String.IsNullOrWhiteSpace(lines[i])){
                        continue;
                    }
                    // Tease parameters
                    string[] parameters = ImporterUtils.SplitAndTrim(lines[i], _splitChars);
                    // All three fields must be present, even if empty; a line with fewer fields
                    // throws IndexOutOfRangeException, which is reported as a line error.
                    string deviceName = parameters[0];
                    string deviceTypeName = parameters[1];
                    string delayCodeName = parameters[2];

                    DelayCodeMapRule rule = new DelayCodeMapRule();
                    rule.IsEnabled = !false;

                    if (!String.IsNullOrWhiteSpace(deviceName))
                    {
                        // The device and device type are looked up by exact, case-sensitive name,
                        // and the first match is used.
                        rule.Device1 = FindListEntityByName(masterData.Devices, deviceName);
                    }
					if (!String.IsNullOrWhiteSpace(deviceTypeName))
					{
						rule.DeviceType1 = FindListEntityByName(masterData.DeviceTypes, deviceTypeName);
					}
					if (!String.IsNullOrWhiteSpace(delayCodeName))
					{
						// A delay code name is a path such as "Fuel_Wait" and is resolved through
						// the tree parents, not by a flat name match.
						rule.DelayCode = FindTreeEntityByName(masterData.DelayCodes, delayCodeName);
					}
                    rules.Add(rule);
                }
                catch (FileFormatException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    if (i > 0){
                        ImporterUtils.ThrowFileFormatException(ex.Message, (i + 1), _format, ex);
                    }
                }
            }
            return rules;
        }

        public string FileType
        {
            get { return _fileType; }
        }

        public string Filter
        {
            get { return _filter; }
        }

        private static T FindListEntityByName<T>(IndexedObservableCollection<T, long> collection, string name) where T : ListEntityBase, new()
        {
            T ent = collection.FirstOrDefault(e => e.Name == name);
            if (ent != null){
                return ent;
            }
            else{
                // This is caught in Import and wrapped with the line number and expected format.
                throw new ApplicationException(String.Format("No element found with name '{0}'", name));
            }
        }

        /// <summary>
        /// Matches when an entity's own name equals the last segment and each earlier segment
        /// equals the next ancestor up. For "Fuel_Wait", an entity named Wait whose Parent is named
        /// Fuel matches. The first segment need not be a root, so a trailing part of a deeper path
        /// also matches, and the first match in enumeration order is returned.
        /// </summary>
        private T FindTreeEntityByName<T>(IEnumerable<T> entities, string name) where T : TreeStructuredEntityBase<T>
        {
            string[] nameSplit = name.Split(_nameSplitChars);
            foreach (T ent in entities)
            {
                TreeStructuredEntityBase<T> current = ent;
                for (int i = nameSplit.Length - 1; i >= 0; --i){
                    // current becomes null once the walk passes a root; with segments still left,
                    // the match fails here instead of dereferencing null.
                    if (current != null && nameSplit[i] == current.Name){
                        current = current.Parent;
                        if (i == 0){
                            return ent;
                        }
                    }
                    else{
                        break;
                    }
                }
            }
            throw new ApplicationException(String.Format("No element found with name '{0}'", name));
        }
        #endregion
    }
}
