/*
 * Reads PAMS vertex lines of polygon name, optional ordinal, latitude and longitude and turns them
 * into Geofence entities with ordered vertices. Each line becomes an entry keyed by (name,
 * ordinal) in a sorted list, so vertices come out grouped by name and in ordinal order.
 * ImporterUtils.CreateGeofences then builds the name tree, attaches the vertices and enforces the
 * per-geofence vertex limit. Errors carry the one-based line number, and a non-format failure on
 * the first line is skipped as a header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class CsvPamsLatLonGeofenceImporter : IGeofenceImporter
    {
        private static string _format = "<polygon name>,[vertex ordinal],<lat>,<long>";
        private static string _fileType = "PAMS vertex CSV file " + _format;
        private static string _filter = "*.csv";
        private readonly char[] _splitChars = new char[] { ',', ';' };
        private readonly char[] _nameSplitChars = new char[] { '_', '\\' };
        
        //PAMS exports two files; one for'site features' and one for 'survey features'.
        //The latter contains coordinates in the project datum.  This shouldn't be used.
        public IEnumerable<Geofence> Import(string path)
        {
            var lines = File.ReadAllLines(path);
            return Import(lines);
        }
        public IEnumerable<Geofence> Import(string[] lines)
        {
            var sortedVertices = new SortedList<Tuple<string, int>, Tuple<double, double>>();
            var codes = new Dictionary<string, string>();
            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(lines[lineIndex])) continue;
                    var parts = ImporterUtils.SplitAndTrim(lines[lineIndex], _splitChars);
                    string name = parts[0];
                    // A blank ordinal falls back to the zero-based line index, e.g. the third line
                    // gets ordinal 2; mixing explicit and blank ordinals in one polygon can
                    // therefore collide and raise the duplicate error.
                    int order = string.IsNullOrWhiteSpace(parts[1]) ? lineIndex : int.Parse(parts[1]);
                    Tuple<string, int> id = new Tuple<string, int>(name, order);
                    // CreateGeofences looks up a code for every name, so each name needs an entry
                    // even though this format has no code column.
                    codes[name] = string.Empty;
                    if (sortedVertices.ContainsKey(id))
                    {
                        ImporterUtils.ThrowFileFormatException("Duplicate geofence,ordinal", lineIndex + 1);
                    }
                    if (parts.Length > 2)
                    {
                        // Both coordinates blank gives the NoPosition placeholder, which registers
                        // the geofence without adding a vertex; only one blank fails in
                        // double.Parse.
                        if (!string.IsNullOrWhiteSpace(parts[2]) || !string.IsNullOrWhiteSpace(parts[3]))
                        {
                            double lat = double.Parse(parts[2]);
                            double lon = double.Parse(parts[3]);
                            // A new tuple is stored even for a real (0,0) point, so it is kept,
                            // because CreateGeofences compares against the NoPosition instance by
                            // reference.
                            sortedVertices.Add(id, new Tuple<double, double>(lat, lon));
                        }
                        else
                        {
                            sortedVertices.Add(id, ImporterUtils.NoPosition);
                        }
                    }
                    else
                    {
                        sortedVertices.Add(id, ImporterUtils.NoPosition);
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
            return ImporterUtils.CreateGeofences(sortedVertices, _nameSplitChars, codes);
        }
        
        
        public string FileType { get { return _fileType; } }
        public string Filter { get {return _filter;} }
    }

    

}
