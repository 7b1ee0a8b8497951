/*
 * Reads activity rows of name, code and an optional working state, skips blank lines, and collects
 * them in a map sorted by full name. A name that appears again with a different code is rejected.
 * Each name is then split into path segments and placed in a tree. Any other error on a line after
 * the first becomes a FileFormatException with its 1-based line number, while a failing first
 * line, such as a header row, is skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace valtaZo.Sylar.Modules.PAMS.Server{
    public class CsvActivityImporter : IActivityImporter
    {
        /// <summary>
        /// This text is returned through FileType and passed as the expected format in line errors;
        /// the state number is cast directly to WorkState.
        /// </summary>
        private static string _format = "<activity name>,<code>,<working state Any=0, Working=1 or Non-Working=2>";
        private static string _fileType = "CSV file " + _format;
        private static string _filter = "*.csv";
        /// <summary>
        /// A field is ended by either a comma or a semicolon, so neither can appear inside a name
        /// or code.
        /// </summary>
        private static char[] _splitChars = new char[] { ',', ';' };
        /// <summary>
        /// Names are split on these into tree levels: "Drill_Rig\Load" gives Drill, Rig and Load.
        /// </summary>
        private static char[] _nameSplitChars = new char[] { '_', '\\' };

        #region IActivityImporter Members

        public IEnumerable<Activity> Import(string path)
        {
            // The file is read outside the per-line try, so read errors propagate as they are, not
            // as FileFormatException.
            String[] lines = File.ReadAllLines(path);
            return Import(lines);
        }
        public IEnumerable<Activity> Import(string[] lines)
        {
            SortedList<string, Activity> map = new SortedList<string, Activity>();

            for (int i = 0; i < lines.Length; i++)
            {
                try{
                    if (String.IsNullOrWhiteSpace(lines[i])){
                        continue;
                    }
                    // Tease parameters
                    string[] parameters = ImporterUtils.SplitAndTrim(lines[i], _splitChars);
                    string key = parameters[0];
                    Activity act = new Activity();
                    // A line with only one field throws IndexOutOfRangeException here, which the
                    // generic handler below turns into a line error.
                    act.Code = parameters[1];
                    if (parameters.Length > 2){
                        // Int32.Parse throws on text such as "Working"; the cast accepts any
                        // integer, so a 5 is not rejected here.
                        act.WorkState = (WorkState)Int32.Parse(parameters[2]);
                    }
                    // The same name with the same code is dropped without error, and the first
                    // line's WorkState is kept.
                    if (map.ContainsKey(key)){
                        if (map[key].Code != act.Code){
                            ImporterUtils.ThrowFileFormatException("Duplicate name but different code", (i + 1), null);
                        }
                    }
                    else{
                        map.Add(key, act);
                    }
                }
                catch (FileFormatException)
                {
                    // Rethrown so the duplicate-name error keeps its own message and is not
                    // wrapped again below.
                    throw;
                }
                catch (Exception ex)
                {
                    // For i == 0 the error is discarded: a header "name,code,state" fails
                    // Int32.Parse and is skipped, but a bad first data line is silently lost too.
                    if (i > 0){
                        ImporterUtils.ThrowFileFormatException(ex.Message, (i + 1), _format, ex);
                    }
                }
            }

            TreeBuilder<Activity> treeBuilder = new TreeBuilder<Activity>();
            foreach (KeyValuePair<string, Activity> keyValuePair in map){
                string key = keyValuePair.Key;
                Activity entity = keyValuePair.Value;
                string[] nameSplit = key.Split(_nameSplitChars);
                // Only the node for the full path gets the code, state and enabled flag here; a
                // shorter prefix such as "Drill" gets them only if it is a key itself.
                Activity child = treeBuilder.FindOrAddChild(nameSplit);
                child.Code = entity.Code;
                child.WorkState = entity.WorkState;
                child.IsEnabled = !false;
            }
            return treeBuilder.Decendants();
        }

        public string FileType
        {
            get { return _fileType; }
        }

        public string Filter
        {
            get{ return _filter; }
        }

        #endregion
    }
}
