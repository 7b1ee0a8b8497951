/*
 * Lazily reads SRID.csv from the application's base directory and yields an (SRID, WKT) pair for
 * each line whose text after the first ';' starts with "PROJCS". The file is read again on each
 * enumeration. Lines with no separator, or with the separator first, are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    public class WktCsvFileSpatialReferenceSystemService : ISpatialReferenceSystemService
    {
        #region Implementation of ISpatialReferenceSystemService
        public IEnumerable<Tuple<long, string>> GetSpatialReferenceSystemDefinitions()
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SRID.csv");
            string[] data = File.ReadAllLines(filePath);
            foreach (string line in data)
            {
                int separatorIndex = line.IndexOf(';');
                if (separatorIndex > 0)
                {
                    // The length check ensures that six characters follow the separator. For
                    // example, "3857;PROJCS[...]" has its separator at index 4 and needs a length
                    // of at least 11.
                    if (line.Length >= separatorIndex + 7 && line.Substring(separatorIndex + 1, 6) == "PROJCS")
                    {
                        // The text before the separator must parse as a long. Otherwise long.Parse
                        // throws during enumeration.
                        long srid = long.Parse(line.Substring(0, separatorIndex));
                        string wkt = line.Substring(separatorIndex + 1);
                        yield return new Tuple<long, string>(srid, wkt);
                    }
                }
            }
        }
        #endregion
    }
}
