/*
 * Writes a sequence of objects of type T to a delimited text file: one header line, then one line
 * per object. WriteFile reflects the public properties of T and asks GetHeader which columns each
 * property gives, dropping properties that give none. It then asks GetValue to render each
 * remaining property of every item. A property with N header columns must always render as exactly
 * N fields, or rows no longer line up with the header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class CsvExport
    {
        public static void WriteFile<T>(string path, IEnumerable<T> entities)
        {
            // File.Create replaces any existing file at path.
            using (var fs = File.Create(path))
            {
                using (var sw = new StreamWriter(fs))
                {
                    // Where the culture's decimal separator is a comma (as in "1,5"), numbers
                    // would split into two fields, so a semicolon is used instead; values are
                    // still formatted with the current culture.
                    var separator = ",";
                    if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == separator)
                    {
                        separator = ";";
                    }

                    var properties = typeof(T).GetProperties().ToList();

                    var header = new List<string>();
                    // Iterates a snapshot so properties can be removed from the list inside the
                    // loop; the filtered list then drives every data row.
                    foreach (var info in properties.ToArray())
                    {
                        var headerString = GetHeader(info, separator);
                        if (string.IsNullOrEmpty(headerString))
                        {
                            properties.Remove(info);
                        }
                        else
                        {
                            header.Add(headerString);
                        }
                    }
                    sw.WriteLine(string.Join(separator, header));

                    foreach (var item in entities)
                    {
                        var line = new List<string>();
                        foreach (var info in properties)
                        {
                            line.Add(GetValue(item, info, separator));
                        }
                        sw.WriteLine(string.Join(separator, line));
                    }
                }
            }
        }

        private static string GetHeader(PropertyInfo info, string separator)
        {
            // IsSubclassOf excludes ListEntityBase itself, so only derived entity types get the
            // two columns, e.g. "Site,SiteId" for a property named Site.
            if (info.PropertyType.IsSubclassOf(typeof(ListEntityBase)))
            {
                return string.Format("{0}{1}{0}Id", info.Name, separator);
            }
            else if (info.PropertyType == typeof(GpsPosition))
            {
                // A property named Pos gives PosEasting, PosNorthing, PosGeofence and
                // PosGeofenceId.
                return string.Format("{0}Easting{1}{0}Northing{1}{0}Geofence{1}{0}GeofenceId", info.Name, separator);
            }
            else if (info.PropertyType.IsValueType)
            {
                // Value types, including enums, DateTime, TimeSpan and nullables, get one column;
                // strings and other reference types return empty and are excluded.
                return info.Name;
            }

            return string.Empty;
        }

        private static string GetValue<T>(T o, PropertyInfo info, string separator)
        {
            var value = info.GetValue(o, null);

            if (info.PropertyType.IsSubclassOf(typeof(ListEntityBase)))
            {
                var listEntity = value as ListEntityBase;
                if (listEntity != null)
                {
                    // Name Pit "A" with Id 7 gives "Pit ""A""",7; a null entity still yields two
                    // fields.
                    return string.Format("\"{0}\"{1}{2}", (listEntity.Name ?? string.Empty).Replace("\"", "\"\""), separator, listEntity.Id);
                }

                return string.Format("\"{0}\"{1}{2}", string.Empty, separator, string.Empty);
            }
            else if (info.PropertyType == typeof(GpsPosition))
            {
                GpsPosition position = value as GpsPosition;
                if (position != null)
                {
                    // Coordinates are projected into the spatial reference of the site active in
                    // Root.Instance at export time.
                    var geofenceLocation = position.GetLocation(Root.Instance.ActiveSite.Srs);
                    if (position.Geofence != null)
                    {
                        return string.Format("{0}{1}{2}{1}{3}{1}{4}", geofenceLocation.X, separator, geofenceLocation.Y, position.Geofence.Name, position.Geofence.Id);
                    }
                    else
                    {
                        // Without a geofence the last two fields stay empty, e.g. 512.3,840.1,,
                        return string.Format("{0}{1}{2}{1}{1}", geofenceLocation.X, separator, geofenceLocation.Y);
                    }
                }
                                
                // A null position still yields four empty fields.
                return string.Format("{0}{0}{0}", separator);
            }

            // Null values are written as empty fields.
            if (value == null)
            {
                return string.Empty;
            }

            // A TimeSpan? with a value is boxed as TimeSpan and lands here too; 1 minute 30
            // seconds is written as 90.
            if (value is System.TimeSpan)
            {
                return ((TimeSpan)value).TotalSeconds.ToString();
            }
            else if (info.PropertyType.IsPrimitive)
            {
                return value.ToString();
            }
            else if (info.PropertyType.IsGenericType && (info.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                return value.ToString();
            }
            else if (value != null)
            {
                // Remaining value types such as DateTime, decimal and enums are quoted, with inner
                // quotes doubled.
                return string.Format("\"{0}\"", value.ToString().Replace("\"", "\"\""));
            }

            return string.Empty;
        }
    }
}
