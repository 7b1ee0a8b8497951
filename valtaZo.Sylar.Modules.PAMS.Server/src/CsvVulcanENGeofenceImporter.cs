/*
 * Reads Vulcan vertex lines of polygon name, easting and northing with optional ordinal and code,
 * converts each point from the active site's coordinate system to WGS84, and builds Geofence
 * entities. Vertices are keyed by (name, ordinal) in a sorted list, so they are grouped by name
 * and ordered by ordinal, and ImporterUtils.CreateGeofences builds the tree and attaches them. A
 * failed conversion, duplicate key or bad number raises a line-numbered FileFormatException.
 * Exceptions other than FileFormatException on the first line are skipped as a header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class CsvVulcanENGeofenceImporter : IGeofenceImporter
    {
        private static string _format = "<polygon name>,<easting>,<northing>[,<vertex ordinal>[,<code>]]";
        private static string _fileType = "Vulcan vertex CSV file " + _format;
        private static string _filter = "*.csv";
        private readonly char[] _splitChars =  new char[] { ',', ';' };
        private readonly char[] _nameSplitChars = new char[] { '_', '\\' };
        // We need to know the sites CRS in order to perform the location conversion
        private readonly ICoordinateTransformService _coordinateTransformService;
        /// <summary>
        /// Provides the active site's spatial reference, used as the source system of every
        /// conversion.
        /// </summary>
        private readonly Root _root;

        public CsvVulcanENGeofenceImporter(ICoordinateTransformService coordinateTransformService, Root root)
        {
            _coordinateTransformService = coordinateTransformService;
            _root = root;
        }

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
                    // Without an ordinal column the zero-based line index orders the vertex, e.g.
                    // the third line gets ordinal 2.
                    int order = lineIndex;
                    if (parts.Length > 3 && !string.IsNullOrWhiteSpace(parts[3]))
                    {
                        order = int.Parse(parts[3]);
                    }
                    Tuple<string, int> id = new Tuple <string, int>(name, order);
                    string code =  parts.Length > 4 ? parts[4] : string.Empty;
                    // The first line of a name always sets its code, even when empty; later
                    // non-empty codes replace it, so the last non-empty code wins.
                    if (!codes.ContainsKey(name) || !string.IsNullOrEmpty(code)) codes[name] = code;
                    if (sortedVertices.ContainsKey(id))
                    {
                        ImporterUtils.ThrowFileFormatException("Duplicate geofence,ordinal", lineIndex + 1);
                    }
                    if (parts.Length > 2)
                    {
                        // Both coordinates blank adds the NoPosition placeholder, so the geofence
                        // exists without a vertex; only one blank fails in double.Parse.
                        if (!string.IsNullOrWhiteSpace(parts[1]) || !string.IsNullOrWhiteSpace(parts[2]))
                        {
                            double easting = double.Parse(parts[1]);
                            double northing = double.Parse(parts[2]);
                            SpatialLocation wgs84;
                            if (_coordinateTransformService.TryConvert(new SpatialLocation(easting, northing, _root.ActiveSite.Srs),
                                        _coordinateTransformService.Wgs84, out wgs84))
                            {
                                // Stored as (latitude, longitude) by taking Y then X, the same
                                // order the lat/lon importer uses.
                                sortedVertices.Add(id, new Tuple<double, double>(wgs84.Y, wgs84.X));
                            }
                            else
                            {
                                // Conversion failure is a FileFormatException, so it is rethrown
                                // even on the first line.
                                ImporterUtils.ThrowFileFormatException("Unable to convert location to WGS84", lineIndex + 1);
                            }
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
