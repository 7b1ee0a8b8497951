/*
 * Holds the per-site dashboard settings that are serialized to XML: per-device entries plus two
 * lists of selected device names, one for production and one for maintenance. IsDirty is excluded
 * from serialization and starts false, so code that changes the settings must set it to get them
 * saved. Clone builds a fresh object with new collections, filling them with each entry's own
 * Clone and a copy of each name string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards
{
    /// <summary>
    /// Class representing the serializable settings for each LoaderDashboard
    /// </summary>
    [Serializable, XmlType(TypeName = "DashboardSettings")]
    public class DashboardSettings : ICloneable
    {
        [XmlIgnore]
        public bool IsDirty = false;

        public DashboardSettings()
        {
            Entries = new ObservableCollection<DashboardLoaderSettingEntry>();
            ProdSelectedDevices = new ObservableCollection<string>();
            MntnsSelectedDevices = new ObservableCollection<string>();
            IsDirty = false;
        }

       public object Clone()
        {
            DashboardSettings dashboardSettings = new DashboardSettings();
            foreach (DashboardLoaderSettingEntry dashboardLoaderSettingEntry in Entries)
            {
                dashboardSettings.Entries.Add((DashboardLoaderSettingEntry) dashboardLoaderSettingEntry.Clone());
            }
            foreach (string loaderName in ProdSelectedDevices)
            {
                dashboardSettings.ProdSelectedDevices.Add(string.Copy(loaderName));
            }
            foreach (string loaderName in MntnsSelectedDevices)
            {
                dashboardSettings.MntnsSelectedDevices.Add(string.Copy(loaderName));
            }
            return dashboardSettings;
        }

        #region Properties
        public ObservableCollection<DashboardLoaderSettingEntry> Entries { get; set; }

        public ObservableCollection<string> ProdSelectedDevices { get; set; }

        public ObservableCollection<string> MntnsSelectedDevices { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// SingleOrDefault returns null when no entry has this id and throws
        /// InvalidOperationException when two or more do.
        /// </summary>
        public DashboardLoaderSettingEntry GetEntry(Int64 id)
        {
            return Entries.SingleOrDefault(en => en.DeviceId == id);
        }

        /// <summary>
        /// Adds an entry only when none exists for the id, so entries created through this method
        /// stay unique per DeviceId; the new entry has only DeviceId set.
        /// </summary>
        public DashboardLoaderSettingEntry GetEntryOrAddNew(Int64 id)
        {
            var entry = GetEntry(id);
            if (entry == null)
            {
                var newEntry = new DashboardLoaderSettingEntry();newEntry.DeviceId = id;
                Entries.Add(newEntry);
                return newEntry;
            }
            return entry;
        }
        #endregion
    }
}
