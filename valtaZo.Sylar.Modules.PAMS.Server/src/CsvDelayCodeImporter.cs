/*
 * Reads delay codes from a text file whose fields are separated by commas or semicolons, and turns
 * them into a tree. Each row gives a name, a code, and optionally a work-state number and a
 * planned flag. Rows are first collected by name. Each name is then split on underscores or
 * backslashes into a path. The tree builder finds or creates the node at that path, copies the
 * values onto it and marks it enabled.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class CsvDelayCodeImporter : IDelayCodeImporter
	{
		static string _format = "<delay code name>,<code>,<working state Any=0, Working=1 or Non-Working=2>,<planned True or False>";
		static string _fileType = $"CSV file {_format}";
		static string _filter = "*.csv";

		static char[] _splitChars = new char[] { ',', ';' };
		static char[] _nameSplitChars = new char[] { '_', '\\' };

		public CsvDelayCodeImporter()
		{
		}

		public IEnumerable<DelayCode> Import(string path)
		{
			var lines = File.ReadAllLines(path);
			return Import(lines);
		}

		public IEnumerable<DelayCode> Import(string[] lines)
		{
			var delayCodes = new SortedList<string, DelayCode>();

			for (int l = 0; l < lines.Length; ++l)
			{
				try
				{
					var line = lines[l];

					#region Skip lines

					if (string.IsNullOrWhiteSpace(line))
						continue;
					#endregion

					var values = ImporterUtils.SplitAndTrim(line, _splitChars);

					var name = values[0];
					var newDelayCode = new DelayCode()
					{
						Code = values[1],
					};

					if (values.Length > 2)
						newDelayCode.WorkState = (WorkState)int.Parse(values[2]);
					if (values.Length > 3)
						newDelayCode.IsPlanned = bool.Parse(values[3]);

					// A repeated name is accepted only if its code matches the first row with that
					// name; the later row's state and planned values are ignored.
					if (delayCodes.ContainsKey(name))
					{
						if (delayCodes[name].Code != newDelayCode.Code)
							ImporterUtils.ThrowFileFormatException("Duplicate name but different code", l + 1);
					}
					else
						delayCodes.Add(name, newDelayCode);
				}
				catch (FileFormatException)
				{
					throw;
				}
				catch (Exception ex)
				{
					// A failure on the first line is swallowed so that a header row passes; on any
					// later line it becomes a format error with a one-based line number.
					if (l > 0) // Skip headers
						ImporterUtils.ThrowFileFormatException(ex.Message, l + 1, _format, ex);
				}
			}

			var treeBuilder = new TreeBuilder<DelayCode>();
			foreach (var kv in delayCodes)
			{
				var nameStr = kv.Key;
				var value = kv.Value;
				// For example, the name "Stops_Weather" becomes the path Stops then Weather.
				var names = nameStr.Split(_nameSplitChars);
				var state = treeBuilder.FindOrAddChild(names);
				state.Code = value.Code;
				state.WorkState = value.WorkState;
				state.IsPlanned = value.IsPlanned;
				state.IsEnabled = true;
			}

			return treeBuilder.Decendants();
		}

		public string FileType => _fileType;
		public string Filter => _filter;
	}
}
