/*
 * Reads operator rows of name and login, rejects any operator name that appears twice, and returns
 * a new Operator for each name in sorted name order. Line errors name the file and the 1-based
 * line, and a failing first line is skipped so a header row can pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server{
    public class CsvOperatorImporter : IOperatorImporter
    {
        private static readonly String  _format     = "\"<operator name>\",<login>";
        private static readonly String  _fileType   = "CSV file "+ _format;
        private static readonly String  _filter     = "*.csv";
        private static readonly char[]  _splitChars = new char[] { ',', ';' };
        private static readonly char[]  _nameSplitChars = new char[] { '_', '\\' };

        public CsvOperatorImporter()
        {}
        private void ThrowFileFormatException(string description, string path, int line, Exception innerException)
        {
            throw new FileFormatException(string.Format("{0} in {1} line {2}", description, Path.GetFileName(path), line), innerException);
        }

		/// <summary>
		/// Returns the operator in list with exactly this name, or creates an enabled one stamped
		/// with modified and appends it, so the caller's list is changed.
		/// </summary>
		private Operator FindEntityOrCreateNew(String name, IList<Operator> list, DateTime modified)
		{
			Operator ent = list.FirstOrDefault(g => g.Name.Equals(name));
			if (ent == null){
				ent = new Operator{ Name = name, UtcLastModified = modified, IsEnabled = !false};
				list.Add(ent);
			}
			return ent;
		}

        #region IOperatorImporter Members
		
        public IEnumerable<Operator> Import(string path)
        {
            String[] lines = File.ReadAllLines(path);
            DateTime modified = File.GetLastWriteTimeUtc(path);
            SortedList<string, String> map = new SortedList<string, string>();

            for (int i = 0; i < lines.Length; ++i){
                try {
                    if (String.IsNullOrWhiteSpace(lines[i])){
						continue;
					}
					// Tease parameters
					string[] args = ImporterUtils.SplitAndTrim(lines[i], _splitChars);
					string operatorName = args[0];
					// A line with only a name throws IndexOutOfRangeException here, which is
					// reported as a format error.
					string operatorCode = args[1];

	                // Add operator to map
                    if (map.ContainsKey(operatorName)){
                        ThrowFileFormatException(String.Format("Duplicate operator name ('{0}')", operatorName), path, i + 1, null);
                    }
	                else{
		                map.Add(operatorName, operatorCode);
					}
				}
				catch (FileFormatException)
				{
					// Rethrown so the duplicate-name message is not replaced by the generic format
					// message below.
					throw;
				}
				catch (Exception ex)
				{
					if (i > 0){
						// The specific cause is replaced by the format text, and the original
						// exception is kept as the inner exception.
						ThrowFileFormatException("Format error. Format must be " + _format, path, i + 1, ex);
					}
				}
			}
			List<Operator> operators = new List<Operator>();
			foreach (KeyValuePair<string, string> item in map)
			{
				// These operators get only Name and Code; IsEnabled and UtcLastModified keep their
				// defaults.
				operators.Add(
					new Operator
					{
						Name = item.Key,
						Code = item.Value
					}
				);
			}
			return operators;
        }

        public String FileType
        {
            get { return _fileType; }
        }

        public String Filter
        {
            get { return _filter; }
        }
        #endregion
    }
}
