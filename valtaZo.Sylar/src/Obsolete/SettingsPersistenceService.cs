/*
 * Stores and loads objects as XML files, one file per id, in a per-user folder under the local
 * application data directory built from ApplicationInfo's company and product names. Save creates
 * that folder if needed and overwrites the file. LoadOrDefault returns default(T) when no file
 * exists for the id, so callers must handle null for reference types.
 */
using System;
using System.Windows;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using valtaZo.Sylar.Infrastructure.Obsolete;

namespace valtaZo.Sylar.Obsolete
{
	public class SettingsPersistenceService : ISettingsPersistenceService
	{
		readonly string _localDataFolder;

		public SettingsPersistenceService()
		{
			_localDataFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                ApplicationInfo.CompanyName);
						
			_localDataFolder = Path.Combine(_localDataFolder, ApplicationInfo.Product);
		}

		public string LocalDataPath
		{
            get { return _localDataFolder; }
		}

		string GenerateFullPath(string id)
		{
			return Path.Combine(LocalDataPath, id + ".xml");
		}

		T DoLoad<T>(string filename)
		{
			using (TextReader sr = new StreamReader(filename))
			{
				var s = new XmlSerializer(typeof(T));
				return (T)s.Deserialize(sr);
			}
		}

		public T LoadOrDefault<T>(string id)
		{
			var filename = GenerateFullPath(id);
			// A file that exists but cannot be read or parsed is not caught here, so the
			// StreamReader or XmlSerializer exception reaches the caller.
			return File.Exists(filename) ? DoLoad<T>(filename) : default(T);
		}

		public void Save<T>(string id, T o) where T : new()
		{
			Trace.WriteLine("SettingsPersistenceService.Save: " + id + " begin");

			var filename = GenerateFullPath(id);

			Directory.CreateDirectory(Path.GetDirectoryName(filename));

			using (StreamWriter sw = new StreamWriter(filename))
			{
				var s = new XmlSerializer(typeof(T));
				s.Serialize(sw, o);
			}

			Trace.WriteLine("SettingsPersistenceService.Save: " + id + " end");
		}
	}
}
