/*
 * Persists the module's data sets to local files in protobuf binary form and reads them back. Each
 * Save overload wraps one data set in its generated cache message, adds a caller-supplied source
 * string and UTC time, converts the entities through the matching translator and writes the file.
 * The file path comes from a per-set prefix, the active site name and the assembly's informational
 * version. Each TryLoad overload rebuilds the same path and parses the file. Master data is merged
 * into the caller's MasterData object, and the other sets are appended to a caller's collection
 * using that same object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using RuleType = valtaZo.PAMS.DataAccess.RuleType;
using RuleFlags = valtaZo.PAMS.DataAccess.RuleFlags;
using BUF=valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Save and TryLoad come in pairs, one per data set. A pair finds the same file only because
    /// both members pass the same prefix constant to GenerateCacheFilePath. A data set added here
    /// needs a new prefix, a Save overload and a TryLoad overload that all agree.
    /// </summary>
    public class ProtocolBuffersCache : IPamsDataCache
    {
        #region Private Fields

        /// <summary>
        /// Each prefix becomes the part of the file name before '@'. Changing a value leaves files
        /// written under the old name unread until that set is saved again. Two sets sharing a
        /// prefix would overwrite each other's file.
        /// </summary>
        private const string MasterDataFilePrefix              = "pams_master_data";
        private const string DozerPushCycleFilePrefix          = "pams_dozer_push_cycles";
        private const string DefectReportFilePrefix            = "pams_defect_reports";
        private const string EventFilePrefix                   = "pams_events";
        private const string TruckLoadCycleFilePrefix          = "pams_truck_load_cycles";
        private const string LoaderLoadCycleFilePrefix         = "pams_loader_load_cycles";
        private const string PlantManagerCycleFilePrefix       = "pams_plant_manager_cycle";
        private const string TimedStatusFilePrefix             = "pams_timed_status";
        private const string GnssPositionFilePrefix            = "pams_positions";
        private const string OperatorMessageFilePrefix         = "pams_operator_messages";
        private const string ServiceMeterReadingFilePrefix     = "pams_service_meter_readings";
        private const string ParameterValuesFilePrefix         = "pams_parameter_values";
        private const string MachinePoseValuesFilePrefix       = "pams_machine_poses";

        /// <summary>
        /// Read on every path generation for ActiveSite.Name and LocalDataPath, never copied. If
        /// the active site changes between a Save and a TryLoad, the two calls use different files.
        /// </summary>
        private readonly Root _root;

        #endregion

        public ProtocolBuffersCache(Root root)
        {
            _root = root;
        }

        #region Public methods
        /// <summary>
        /// The time is stored as UtcLastModified rather than a query start. Timestamp.FromDateTime
        /// throws ArgumentException unless the DateTime's Kind is Utc, so a local or unspecified
        /// time fails here before any file is touched.
        /// </summary>
        public void Save(MasterData masterData, string sourceIdentificationString, DateTime lastModified)
        {
            // The whole master data set becomes one nested Content message, built by
            // MasterDataTranslator.ToBuf. TryLoad later unpacks it field by field in Merge.
            var cacheEntity = new BUF.MasterDataCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcLastModified            = Timestamp.FromDateTime(lastModified),
                    Content = Data.MasterDataTranslator.ToBuf(masterData),
                };

            var path = GenerateCacheFilePath(MasterDataFilePrefix);
            // The existing file for this prefix and site is replaced, not appended to.
            Save(cacheEntity, path);
        }

        /// <summary>
        /// Select is lazy, so every DozerPushCycleTranslator.ToBuf call runs inside Content.Add. If
        /// a translator throws, it does so before the file is created, and the previous cache file
        /// stays as it was. An empty sequence still writes a file holding only the source string
        /// and query start, and TryLoad reports that file as a success with nothing added.
        /// </summary>
        public void Save(IEnumerable<Server.DozerPushCycle> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            // UtcQueryStart has the same UTC-kind precondition as the master-data save. TryLoad
            // hands it back unchanged, so the caller can restart its query from that point.
            var cacheEntity = new BUF.DozerPushCycleCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => DozerPushCycleTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(DozerPushCycleFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.DefectReport> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.DefectReportCache
            {
                SourceIdentificationString = sourceIdentificationString,
                UtcQueryStart = Timestamp.FromDateTime(utcQueryStart),
            };
            cacheEntity.Content.Add(entities.Select(o => DefectReportTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(DefectReportFilePrefix);
            Save(cacheEntity, path);
        }

        /// <summary>
        /// Every event is written. The demo-mode filter on EventCodeId exists only in the matching
        /// TryLoad, not here.
        /// </summary>
        public void Save(IEnumerable<Server.Event> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.EventCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => EventTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(EventFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.TruckLoadCycle> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.TruckLoadCycleCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => TruckLoadCycleTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(TruckLoadCycleFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.LoaderLoadCycle> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.LoaderLoadCycleCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => LoaderLoadCycleTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(LoaderLoadCycleFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.PlantManagerCycle> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.PlantManagerCycleCache
            {
                SourceIdentificationString = sourceIdentificationString,
                UtcQueryStart = Timestamp.FromDateTime(utcQueryStart),
            };
            cacheEntity.Content.Add(entities.Select(o => PlantManagerCycleTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(PlantManagerCycleFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.TimedStatusRecord> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.TimedStatusCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => TimedStatusRecordTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(TimedStatusFilePrefix);
            Save(cacheEntity, path);
        }

        /// <summary>
        /// The entities are GpsPosition, but they are stored in a GnssPositionCache message under
        /// the "pams_positions" prefix. The TryLoad overload for GpsPosition reads the same names.
        /// </summary>
        public void Save(IEnumerable<Server.GpsPosition> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.GnssPositionCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => GpsPositionTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(GnssPositionFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.OperatorMessage> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.OperatorMessageCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => OperatorMessageTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(OperatorMessageFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.ServiceMeterReading> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.ServiceMeterReadingCache
                {
                    SourceIdentificationString = sourceIdentificationString,
                    UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
                };
            cacheEntity.Content.Add(entities.Select(o => ServiceMeterReadingTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(ServiceMeterReadingFilePrefix);
            Save(cacheEntity, path);
        }

        /// <summary>
        /// Unlike the other collection saves, this one filters its input before writing.
        /// </summary>
        public void Save(IEnumerable<Server.ParameterValue> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.ParameterValueCache
            {
                SourceIdentificationString = sourceIdentificationString,
                UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
            };
            // Only values for which MathHelper.IsNumber returns true are translated and stored;
            // the rest are dropped silently. For example, if ten values are passed and two fail
            // the check, the file holds eight, and a later TryLoad adds eight.
            cacheEntity.Content.Add(entities.Where(e => MathHelper.IsNumber(e.Value)).Select(o => ParameterValueTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(ParameterValuesFilePrefix);
            Save(cacheEntity, path);
        }

        public void Save(IEnumerable<Server.MachinePose> entities, string sourceIdentificationString, DateTime utcQueryStart)
        {
            var cacheEntity = new BUF.MachinePoseCache
            {
                SourceIdentificationString = sourceIdentificationString,
                UtcQueryStart              = Timestamp.FromDateTime(utcQueryStart),
            };
            cacheEntity.Content.Add(entities.Select(o => MachinePoseTranslator.ToBuf(o)));
            var path = GenerateCacheFilePath(MachinePoseValuesFilePrefix);
            Save(cacheEntity, path);
        }

        /// <summary>
        /// Returns true only when the file exists and parses. In that case the header fields fill
        /// the out values and the content is merged into masterData. When the file is missing or
        /// unreadable, the out values become string.Empty and DateTime.MinValue, masterData is left
        /// alone, and the result is false.
        /// </summary>
        public bool TryLoad(MasterData masterData, out string sourceIdentificationString, out DateTime utcLastModifiedTime)
        {
            BUF.MasterDataCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(MasterDataFilePrefix), BUF.MasterDataCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                // ToDateTime returns a DateTime of kind Utc, matching the UTC time that Save
                // required.
                utcLastModifiedTime        = cacheEntity.UtcLastModified.ToDateTime();
                // Merge runs outside the try block of the generic TryLoad. An exception from a
                // translator therefore reaches the caller instead of becoming false, and any
                // collections merged before the failing one keep their new entries.
                Merge(cacheEntity.Content, masterData);
                return true;
            }

            sourceIdentificationString = string.Empty;
            utcLastModifiedTime        = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// The collection overloads append and never clear targetCollection. Loading the same set
        /// twice into one collection adds every cached entity twice. masterData goes to every
        /// ToEntity call, so merging the master-data cache into that object first lets the
        /// translators see whatever it restored.
        /// </summary>
        public bool TryLoad(ICollection<Server.DozerPushCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.DozerPushCycleCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(DozerPushCycleFilePrefix), BUF.DozerPushCycleCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    // Entities are added in the order they were saved, because protobuf repeated
                    // fields keep their order.
                    targetCollection.Add(DozerPushCycleTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            // On failure the collection is untouched. DateTime.MinValue is the value that tells
            // the caller no cached query start exists.
            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.DefectReport> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.DefectReportCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(DefectReportFilePrefix), BUF.DefectReportCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(DefectReportTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Same contract as the other collection loads, except that demo mode filters the entries.
        /// </summary>
        public bool TryLoad(ICollection<Server.Event> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.EventCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(EventFilePrefix), BUF.EventCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    // In demo mode, cached events whose EventCodeId is 0 are skipped; otherwise
                    // every event is added. For example, cached codes 0, 7 and 0 give one event in
                    // demo mode and three outside it.
                    if (Root.IsDemoMode)
                    {
                        if (timedStatus.EventCodeId != 0)
                        {
                            targetCollection.Add(EventTranslator.ToEntity(timedStatus, masterData));
                        }
                    }
                    else
                    {
                        targetCollection.Add(EventTranslator.ToEntity(timedStatus, masterData));
                    }
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.TruckLoadCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.TruckLoadCycleCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(TruckLoadCycleFilePrefix), BUF.TruckLoadCycleCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(TruckLoadCycleTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.LoaderLoadCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.LoaderLoadCycleCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(LoaderLoadCycleFilePrefix), BUF.LoaderLoadCycleCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(LoaderLoadCycleTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.PlantManagerCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.PlantManagerCycleCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(PlantManagerCycleFilePrefix), BUF.PlantManagerCycleCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(PlantManagerCycleTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.TimedStatusRecord> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.TimedStatusCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(TimedStatusFilePrefix), BUF.TimedStatusCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(TimedStatusRecordTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Reads the file that the GpsPosition Save wrote through GnssPositionCache under
        /// "pams_positions". Each position is converted back with the shared masterData.
        /// </summary>
        public bool TryLoad(ICollection<Server.GpsPosition> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.GnssPositionCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(GnssPositionFilePrefix), BUF.GnssPositionCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(GpsPositionTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.OperatorMessage> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.OperatorMessageCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(OperatorMessageFilePrefix), BUF.OperatorMessageCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(OperatorMessageTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.ServiceMeterReading> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.ServiceMeterReadingCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(ServiceMeterReadingFilePrefix), BUF.ServiceMeterReadingCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(ServiceMeterReadingTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// No IsNumber check is needed here, because Save already dropped every value that failed
        /// it. Whatever is in the file is added as is.
        /// </summary>
        public bool TryLoad(ICollection<Server.ParameterValue> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.ParameterValueCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(ParameterValuesFilePrefix), BUF.ParameterValueCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(ParameterValueTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        public bool TryLoad(ICollection<Server.MachinePose> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime)
        {
            BUF.MachinePoseCache cacheEntity;
            if (TryLoad(GenerateCacheFilePath(MachinePoseValuesFilePrefix), BUF.MachinePoseCache.Parser, out cacheEntity))
            {
                sourceIdentificationString = cacheEntity.SourceIdentificationString;
                utcQueryStartTime          = cacheEntity.UtcQueryStart.ToDateTime();

                foreach (var timedStatus in cacheEntity.Content)
                {
                    targetCollection.Add(MachinePoseTranslator.ToEntity(timedStatus, masterData));
                }

                return true;
            }

            sourceIdentificationString = string.Empty;
            utcQueryStartTime          = DateTime.MinValue;
            return false;
        }

        #endregion

        #region Private Methods

        private static BUF.MasterDataCache CreateCache(MasterData masterData, string sourceIdentificationString, DateTime utcLastModified)
        {
            return new BUF.MasterDataCache
            {
                SourceIdentificationString = sourceIdentificationString,
                UtcLastModified            = Timestamp.FromDateTime(utcLastModified),
                Content                    = Data.MasterDataTranslator.ToBuf(masterData),
            };
        }

        /// <summary>
        /// Builds the path for the active site and the running build. Both are read on every call,
        /// so the result can differ from one call to the next.
        /// </summary>
        private string GenerateCacheFilePath(String cacheFilePrefix)
        {
            return GenerateCacheFilePath(cacheFilePrefix, _root.ActiveSite.Name, GetInformationalVersion());
        }

        /// <summary>
        /// Takes the first AssemblyInformationalVersionAttribute on the assembly that declares this
        /// type. A build with a different informational version looks for different file names, so
        /// files written by an earlier build are not found, and TryLoad returns false for every set
        /// until new files are saved.
        /// </summary>
        private string GetInformationalVersion()
        {
            var attribute = GetType().Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)[0] as AssemblyInformationalVersionAttribute;
            return attribute.InformationalVersion;
        }

        private string GenerateCacheFilePath(string description, string url, string componentVersion)
        {
            // The site name is Base64-encoded from its Encoding.Default bytes. "Pit" is the bytes
            // 0x50 0x69 0x74, which encode as "UGl0". Two sites with different names therefore get
            // different files.
            var apiEndPointAsBase64 = Convert.ToBase64String(Encoding.Default.GetBytes(url));
            var result              = Path.Combine(GenerateCacheFolder(), description + "@"+apiEndPointAsBase64 + "." + componentVersion + ".dat");

            if (Root.IsDemoMode)
            {
                result = Path.Combine(GenerateCacheFolder(), description + "@" + "Demo" + ".dat");
            }

            return result;
        }

        /// <summary>
        /// Every cache file sits in one "Cache" folder under LocalDataPath.
        /// </summary>
        private string GenerateCacheFolder()
        {
            return Path.Combine(_root.LocalDataPath, "Cache");
        }

        /// <summary>
        /// Writes the serialized message straight to the target path. Nothing here catches
        /// exceptions, so I/O or serialization failures reach the public Save caller, unlike loads,
        /// which turn failures into false.
        /// </summary>
        private static void Save(IMessage buf, string path)
        {
            Trace.WriteLine("Saving cache: " + path);
            // CreateDirectory does nothing if the folder already exists. Calling it on every save
            // lets the first save work on a machine that has no Cache folder yet.
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            // File.Create truncates an existing file before writing. The using block closes the
            // stream even if WriteTo throws.
            using (var outputStream = File.Create(path))
            {
                buf.WriteTo(outputStream);
            }
        }

        /// <summary>
        /// Returns true only when the file exists and the whole message parses. A missing file
        /// returns false and logs only the "Loading cache" trace line. An exception while opening
        /// or parsing is logged as an error and also returns false. In both false cases buf keeps
        /// its default value.
        /// </summary>
        private static bool TryLoad<T>(String path, MessageParser<T> parser, out T buf) where T : IMessage<T>
        {
            Trace.WriteLine("Loading cache: "+path);
            // An out parameter must be assigned on every path. Setting the default first covers
            // the missing-file and exception exits, and callers read buf only after a true result.
            buf = default(T);

            try
            {
                if (File.Exists(path))
                {
                    using (var inputStream = File.OpenRead(path))
                    {
                        // ParseFrom reads the message from the stream. The buf assignment happens
                        // only after parsing completes, so an exception during parsing leaves buf
                        // at its default.
                        buf = parser.ParseFrom(inputStream);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the path and then swallowed. A corrupt or locked
                // cache file acts like a missing one, and the caller falls back to its false
                // branch.
                Trace.TraceError("Failed to load cache file ('{0}'): {1}", path, ex);
            }

            return false;
        }

        /// <summary>
        /// Unpacks the master-data message into the live MasterData object. Each repeated field is
        /// translated entity by entity and passed to CopyOrAddEntity on the matching collection.
        /// The fields are processed in the order written here. Translators that receive masterData
        /// can therefore see entries from collections merged earlier in this method, but not from
        /// collections merged later.
        /// </summary>
        private static void Merge(BUF.MasterData masterDataBuf, MasterData masterData)
        {
            #region Master data

            foreach (var activityBuf in masterDataBuf.Activities)
            {
                masterData.Activities.CopyOrAddEntity(ActivityTranslator.ToEntity(activityBuf, masterData));
            }

            foreach (var delayCodeBuf in masterDataBuf.DelayCodes)
            {
                masterData.DelayCodes.CopyOrAddEntity(DelayCodeTranslator.ToEntity(delayCodeBuf, masterData));
            }

            foreach (var deviceTypeBuf in masterDataBuf.DeviceTypes)
            {
                // DeviceTypeTranslator takes no masterData argument, and device types are merged
                // before devices.
                masterData.DeviceTypes.CopyOrAddEntity(DeviceTypeTranslator.ToEntity(deviceTypeBuf));
            }

            foreach (var deviceBuf in masterDataBuf.Devices)
            {
                masterData.Devices.CopyOrAddEntity(DeviceTranslator.ToEntity(deviceBuf, masterData));
            }

            foreach (var eventCodeInfoBuf in masterDataBuf.EventCodeInfos)
            {
                masterData.EventCodeInfos.CopyOrAddEntity(EventCodeInfoTranslator.ToEntity(eventCodeInfoBuf));
            }

            foreach (var materialBuf in masterDataBuf.Materials)
            {
                masterData.Materials.CopyOrAddEntity(MaterialTranslator.ToEntity(materialBuf, masterData));
            }

            foreach (var theBuf in masterDataBuf.Geofences)
            {
                masterData.Geofences.CopyOrAddEntity(GeofenceTranslator.ToEntity(theBuf, masterData));
            }

            foreach (var loadGroupBuf in masterDataBuf.LoadGroups)
            {
                masterData.LoadGroups.CopyOrAddEntity(LoadGroupTranslator.ToEntity(loadGroupBuf, masterData));
            }

            foreach (var operatorBuf in masterDataBuf.Operators)
            {
                masterData.Operators.CopyOrAddEntity(OperatorTranslator.ToEntity(operatorBuf));
            }

            // PredefinedTextMessages from the message go into masterData.OperatorMessages, so the
            // field names on the two sides differ.
            foreach (var messages in masterDataBuf.PredefinedTextMessages)
            {
                masterData.OperatorMessages.CopyOrAddEntity(PredefinedOperatorMessageTranslator.ToEntity(messages));
            }

            foreach (var shiftBuf in masterDataBuf.Shifts)
            {
                masterData.Shifts.CopyOrAddEntity(ShiftTranslator.ToEntity(shiftBuf));
            }

            foreach (var versionBuf in masterDataBuf.RequiredVersions)
            {
                masterData.RequiredVersions.CopyOrAddEntity(RequiredVersionTranslator.ToEntity(versionBuf, masterData));
            }

            foreach (var preStartCheck in masterDataBuf.PreStartChecks)
            {
                masterData.PreStartChecks.CopyOrAddEntity(PreStartCheckTranslator.ToEntity(preStartCheck, masterData));
            }

            foreach (var preStartCheckList in masterDataBuf.PreStartCheckLists)
            {
                masterData.PreStartCheckLists.CopyOrAddEntity(PreStartCheckListTranslator.ToEntity(preStartCheckList, masterData));
            }

            foreach (var preStartCheckListRule in masterDataBuf.PreStartCheckRules)
            {
                masterData.PreStartCheckListRules.CopyOrAddEntity(PreStartCheckListRuleTranslator.ToEntity(preStartCheckListRule, masterData));
            }

            foreach (var spatialModelBuf in masterDataBuf.SpatialModels)
            {
                masterData.SpatialModels.CopyOrAddEntity(SpatialModelTranslator.ToEntity(spatialModelBuf));
            }

            foreach (var fixedObjectBuf in masterDataBuf.FixedObjects)
            {
                masterData.FixedObjects.CopyOrAddEntity(FixedObjectTranslator.ToEntity(fixedObjectBuf, masterData));
            }

            foreach (var reportReasonBuf in masterDataBuf.VehicleDefects)
            {
                masterData.VehicleDefects.CopyOrAddEntity(PredefinedDefectTranslator.ToEntity(reportReasonBuf, masterData));
            }

            foreach (var reportReasonBuf in masterDataBuf.VehicleDefects)
            {
                masterData.VehicleDefects.CopyOrAddEntity(PredefinedDefectTranslator.ToEntity(reportReasonBuf, masterData));
            }

            foreach (var tagSetBuf in masterDataBuf.Tagsets)
            {
                masterData.Tagsets.CopyOrAddEntity(TagsetTranslator.ToEntity(tagSetBuf, masterData));
            }

            // Tags are split by TagsetId. Tags in the FailureReasons tagset become LoadGroupIIs
            // through ToLoadGroupII, and those in DefectActions become DefectReportActions. Tags
            // in any other tagset are not merged anywhere.
            foreach (var failureReasonBuf in masterDataBuf.Tags.Where(o => o.TagsetId == (long)TagsetCodes.FailureReasons))
            {
                masterData.LoadGroupIIs.CopyOrAddEntity(TagTranslator.ToLoadGroupII(failureReasonBuf, masterData));
            }

            foreach (var defectActionBuf in masterDataBuf.Tags.Where(o => o.TagsetId == (long)TagsetCodes.DefectActions))
            {
                // This translator also receives the DefectReportActions collection itself,
                // alongside masterData.
                masterData.DefectReportActions.CopyOrAddEntity(TagTranslator.ToEntity(defectActionBuf, masterData, masterData.DefectReportActions));
            }

            #endregion

            // Rules share one repeated field and are routed by their RuleType byte, with one Where
            // pass per type. A rule whose type matches none of the listed values is not merged
            // into any collection.
            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.Exclusion))
            {
                masterData.ExclusionRules.CopyOrAddEntity(ExclusionRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.KeepOut))
            {
                masterData.KeepOutRules.CopyOrAddEntity(KeepOutRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.SpeedLimit))
            {
                masterData.SpeedLimitRules.CopyOrAddEntity(SpeedLimitRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.VehicleProtectionRule))
            {
                masterData.VehicleProtectionRules.CopyOrAddEntity(VehicleProtectionRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.CommsMonitoring))
            {
                masterData.CommsMonitoringRules.CopyOrAddEntity(CommsMonitoringRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.ActivityMap))
            {
                masterData.ActivityMapRules.CopyOrAddEntity(ActivityMapRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.DelayCodeMap))
            {
                masterData.DelayCodeMapRules.CopyOrAddEntity(DelayCodeMapRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.TargetPayload))
            {
                masterData.TargetPayloadRules.CopyOrAddEntity(TargetPayloadRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.MaterialDestination))
            {
                masterData.MaterialDestinationRules.CopyOrAddEntity(MaterialDestinationRuleTranslator.ToEntity(rule, masterData));
            }

            // AutoLogoff rules are split on the AutoActivityLogoff flag bit. When the bit is
            // clear, the masked value is 0 and the rule goes to AutoLogoffRules. When the bit is
            // set, the masked value is nonzero and the next loop sends the rule to
            // ActivityDelayLogoffRules. Each AutoLogoff rule therefore lands in exactly one of the
            // two lists.
            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.AutoLogoff && (o.RuleFlags & (uint)RuleFlags.AutoActivityLogoff) == 0x0))
            {
                masterData.AutoLogoffRules.CopyOrAddEntity(AutoLogoffRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.AutoLogoff && (o.RuleFlags & (uint)RuleFlags.AutoActivityLogoff) != 0x0))
            {
                masterData.ActivityDelayLogoffRules.CopyOrAddEntity(ActivityDelayLogoffRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.TimeInGeofence))
            {
                masterData.TimeInGeofenceRules.CopyOrAddEntity(TimeInGeofenceRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.MaterialMismatch))
            {
                masterData.MaterialMismatchRules.CopyOrAddEntity(MaterialMismatchRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.FixedObjectProximity))
            {
                // The collection and translator names are used here exactly as they are declared.
                masterData.FixedObjectProximitiRules.CopyOrAddEntity(FixedObjectProximitiRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.CoastingInNeutral))
            {
                masterData.CoastingInNeutralRules.CopyOrAddEntity(CoastingInNeutralRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.EngineOverspeed))
            {
                masterData.EngineOverspeedRules.CopyOrAddEntity(EngineOverspeedRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.EngineUnderspeed))
            {
                masterData.EngineUnderspeedRules.CopyOrAddEntity(EngineUnderspeedRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.BrakeOverheating))
            {
                masterData.BrakeOverheatingRules.CopyOrAddEntity(BrakeOverheatingRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.BodyUpInMotion))
            {
                masterData.BodyUpInMotionRules.CopyOrAddEntity(BodyUpInMotionRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.TransmissionAbuse))
            {
                masterData.TransmissionAbuseRules.CopyOrAddEntity(TransmissionAbuseRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.GearSelection))
            {
                masterData.GearSelectionRules.CopyOrAddEntity(GearSelectionRuleTranslator.ToEntity(rule, masterData));
            }

            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.ServiceBrake))
            {
                masterData.ServiceBrakeRules.CopyOrAddEntity(ServiceBrakeRuleTranslator.ToEntity(rule, masterData));
            }

            // This is the last rule pass. Each pass enumerates the full Rules list again, so merge
            // time grows with the number of rules times the number of rule types handled.
            foreach (var rule in masterDataBuf.Rules.Where(o => o.RuleType == (byte)RuleType.PayloadOverload))
            {
                masterData.PayloadOverloadRules.CopyOrAddEntity(PayloadOverloadRuleTranslator.ToEntity(rule, masterData));
            }
        }

        #endregion
    }
}
