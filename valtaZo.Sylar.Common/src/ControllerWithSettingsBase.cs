/*
 * Keeps an XML-serialized settings object of type SettingsType in step with a file on disk and
 * reports changes through INotifyPropertyChanged. Setting SettingsPath points a FileSystemWatcher
 * at that file and reloads, the Settings getter loads lazily on first read, and each write to the
 * watched file reloads again. Loading falls back to a fresh SettingsType when the file is missing
 * or cannot be deserialized, so a load never leaves Settings null. Subclasses hook the virtual
 * OnSettingsChanging and OnSettingsChanged, which run around each replacement.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	public class ControllerWithSettingsBase<SettingsType> : INotifyPropertyChanged
		where SettingsType : class, new()
	{
		public ControllerWithSettingsBase()
		{
			// Only last-write changes are watched, and only in the settings file's own directory;
			// Path and Filter are filled in later by UpdateWatcher.
			_fileSystemWatcher.IncludeSubdirectories = false;
			_fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
			_fileSystemWatcher.Changed += new FileSystemEventHandler(_fileSystemWatcher_Changed);
		}

		public string SettingsPath
		{
			get { return _settingsPath; }
			set
			{
				if (value != _settingsPath)
				{
					_settingsPath = value;
					UpdateWatcher();
					OnPropertyChanged(new PropertyChangedEventArgs("SettingsPath"));
					OnSettingsPathChanged();
				}
			}
		}

		public SettingsType Settings
		{
			get
			{
				// The first read before any SettingsPath change loads from the current path; if
				// that path is still null, File.Exists returns false and a new SettingsType is
				// used.
				if (_settings == null)
				{
					_settings = LoadSettings();
				}

				return _settings;
			}
			set
			{
				// Comparison is by reference, and each reload produces a new object, so every
				// reload raises the hooks and PropertyChanged even when the file content is
				// unchanged.
				if (_settings != value)
				{
					OnSettingsChanging(_settings, value);
					_settings = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Settings"));
					OnSettingsChanged();
				}
			}
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		private SettingsType LoadSettings()
		{
			if (File.Exists(SettingsPath))
			{
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(SettingsType));

					using (TextReader tr = new StreamReader(_settingsPath))
					{
						return (SettingsType)serializer.Deserialize(tr);
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.TraceError("Error reading file ('{0}'): {1}", SettingsPath, ex);
				}
			}

			return new SettingsType();
		}

		protected virtual void OnSettingsPathChanged()
		{
			Settings = LoadSettings();
		}

		private void UpdateWatcher()
		{
			_fileSystemWatcher.EnableRaisingEvents = false;
			if (!string.IsNullOrEmpty(_settingsPath))
			{
				string fullPath = Path.GetFullPath(_settingsPath);
				string directory = Path.GetDirectoryName(fullPath);
				if (Directory.Exists(directory))
				{
					_fileSystemWatcher.Path = directory;
					_fileSystemWatcher.Filter = Path.GetFileName(fullPath);
					_fileSystemWatcher.EnableRaisingEvents = true;
				}
			}
		}

		protected virtual void OnSettingsChanging(SettingsType oldSettings, SettingsType newSettings) { }

		protected virtual void OnSettingsChanged() { }

		private SettingsType _settings;
		private string _settingsPath;
		private readonly FileSystemWatcher _fileSystemWatcher = new FileSystemWatcher();
		private void _fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			// FileSystemWatcher raises Changed on a worker thread, so this reload and the
			// notifications it triggers run off the thread that set SettingsPath.
			Settings = LoadSettings();
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
