/*
 * Parses material lines of name, code, optional density and optional waste flag into Material
 * entities arranged in a tree by splitting each name on underscores or backslashes. Lines are
 * first collected in a name-sorted list so each name is kept once. Each entry is then copied onto
 * the tree node found or created for its name path, and every node is returned. Parse failures
 * become a FileFormatException with a one-based line number, except on the first line, which is
 * skipped as a possible header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class CsvMaterialImporter : IMaterialImporter
    {
        /// <summary>
        /// The format text appears both in FileType and in each line-error message.
        /// </summary>
        private static string _format = "<material name>,<code>,<density>,<waste:true/false>";
        private static string _fileType = "CSV file " + _format;
        private static string _filter = "*.csv";
        private readonly char[] _splitChars = new char[] { ',', ';' };
        private readonly char[] _nameSplitChars = new char[] { '_', '\\' };

        public CsvMaterialImporter()
        {
        }

        public IEnumerable<Material> Import(string path)
        {
            var lines = File.ReadAllLines(path);
            return Import(lines);
        }
        public IEnumerable<Material> Import(string[] lines)
        {
            // Keyed by full name, so a later line repeating a name is dropped and the tree is
            // filled in name order.
            var materialByName = new SortedList<string, Material>();
            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(lines[lineIndex])) continue;
                    var parts = ImporterUtils.SplitAndTrim(lines[lineIndex], _splitChars);
                    string name = parts[0];
                    Material material = new Material();
                    material.Code = parts[1];
                    // Density and waste flag are optional and keep the Material defaults when
                    // absent; a line with only a name fails at parts[1].
                    if (parts.Length > 2)
                    {
                        material.Density = double.Parse(parts[2]);
                    }
                    if (parts.Length > 3)
                    {
                        material.IsWaste = bool.Parse(parts[3]);
                    }
                    // A repeated name with the same code is ignored, so the first line's density
                    // and waste flag win.
                    if (materialByName.ContainsKey(name))
                    {
                        if (materialByName[name].Code != material.Code)
                        {
                            ImporterUtils.ThrowFileFormatException("Duplicate name but different code", lineIndex + 1);
                        }
                    }
                    else
                    {
                        materialByName.Add(name, material);
                    }
                }
                catch (FileFormatException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Ignore invalid first line (may be a header line)
                    if (lineIndex > 0) ImporterUtils.ThrowFileFormatException(ex.Message,  lineIndex+1, _format, ex);
                }
            }

            var tree = new TreeBuilder<Material>();
            foreach (KeyValuePair<string, Material> keyValuePair in materialByName)
            {
                var name = keyValuePair.Key;
                var source = keyValuePair.Value;
                // For example "Ore_High" gives the path Ore then High; Ore is created with only
                // Name and Parent set unless it has its own line, and is then not marked enabled.
                var names = name.Split(_nameSplitChars);
                Material m = tree.FindOrAddChild(names);
                m.Code = source.Code;
                m.Density = source.Density;
                m.IsWaste = source.IsWaste;
                m.IsEnabled = true;
            }
            // Returns every node, including intermediate parents, with top-level items listed
            // before their descendants.
            return tree.Decendants();
            
        }

        public string FileType { get { return _fileType; } }
        public string Filter { get { return _filter; } }
    }

    
}
