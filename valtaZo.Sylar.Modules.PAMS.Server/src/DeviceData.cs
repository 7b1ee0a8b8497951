/*
 * Holds one device's in-memory data in separate time-keyed series, one for each kind of record.
 * Its add, remove and clear methods choose the series and the key for each incoming item. Most
 * items are keyed by one of their own timestamps: an item whose key timestamp is null is refused,
 * and the add methods return the series' own TryAdd result. Timed status records are routed by
 * runtime type and parameter values by parameter id, and anything that matches no branch is
 * dropped. Dozer push cycles sit in a private series that is reachable only through their three
 * methods.
 */
using System;
using System.Collections.Generic;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class DeviceData
    {
        private readonly Device _device;

        /// <summary>
        /// Private, unlike the other series, so callers can change it only through
        /// TryAddDozerPushCycle, RemoveDozerPushCycle and ClearDozerPushCycles, all keyed by
        /// UtcStart.
        /// </summary>
        private readonly TimeSeries<DozerPushCycle> _dozerPushCycles = new TimeSeries<DozerPushCycle>();

        public DeviceData(Device device)
        {
            _device = device;
        }

        public List<Event> Events { get; } = new List<Event>();

        public TimeSeries<TruckLoadCycle> TruckLoadCycles { get; } = new TimeSeries<TruckLoadCycle>();

        /// <summary>
        /// Holds the same TruckLoadCycle type as TruckLoadCycles and is keyed the same way, by
        /// UtcLoad. Which of the two a cycle lands in depends only on whether the caller uses
        /// TryAddTruckLoadCycle or TryAddLoaderLoadCycle.
        /// </summary>
        public TimeSeries<TruckLoadCycle> LoaderLoadCycles { get; } = new TimeSeries<TruckLoadCycle>();

        /// <summary>
        /// Keyed by UtcEnd rather than a load time, and cleared separately from the other two load
        /// cycle series.
        /// </summary>
        public TimeSeries<LoaderLoadCycle> LoaderGenLoadCycles { get; } = new TimeSeries<LoaderLoadCycle>();

        public TimedStatusSeries<OperatorTimedStatusRecord> OperatorTimedStatusRecords { get; } = new TimedStatusSeries<OperatorTimedStatusRecord>();

        public TimedStatusSeries<ActivityTimedStatusRecord> ActivityTimedStatusRecords { get; } = new TimedStatusSeries<ActivityTimedStatusRecord>();

        public TimedStatusSeries<DelayTimedStatusRecord> DelayTimedStatusRecords { get; } = new TimedStatusSeries<DelayTimedStatusRecord>();

        public TimedStatusSeries<UtilisationRecord> UtilisationTimedStatusRecords { get; } = new TimedStatusSeries<UtilisationRecord>();

        public TimedStatusSeries<PamsdUpTimedStatusRecord> PamsdUpTimedStatusRecords { get; } = new TimedStatusSeries<PamsdUpTimedStatusRecord>();

        public TimeSeries<GpsPosition> Positions { get; } = new TimeSeries<GpsPosition>();

        public TimeSeries<ParameterValue> FuelLevelPercent { get; } = new TimeSeries<ParameterValue>();

        public TimeSeries<ParameterValue> FuelLevelRemaining { get; } = new TimeSeries<ParameterValue>();

        public TimeSeries<ParameterValue> QueuingRadius { get; } = new TimeSeries<ParameterValue>();

        public TimeSeries<ParameterValue> LoadingRadius { get; } = new TimeSeries<ParameterValue>();

        public Dictionary<uint, ParameterValue> ParameterValues { get; } = new Dictionary<uint, ParameterValue>();

        public TimeSeries<ServiceMeterReading> ServiceMeterReadings { get; } = new TimeSeries<ServiceMeterReading>();

        public TimeSeries<PreStartResult> PreStartResults { get; } = new TimeSeries<PreStartResult>();
        
        /// <summary>
        /// A push cycle without UtcStart has no key, so it returns false and stores nothing;
        /// otherwise the series' TryAdd decides the result.
        /// </summary>
        public bool TryAddDozerPushCycle(DozerPushCycle dozerPushCycle)
        {
            if (!dozerPushCycle.UtcStart.HasValue)
            {
                return false;
            }
            return _dozerPushCycles.TryAdd(dozerPushCycle.UtcStart.Value, dozerPushCycle);
        }
        
        /// <summary>
        /// Removes by UtcStart alone, so whatever entry is stored under that time is the one
        /// removed; a cycle with no UtcStart is ignored.
        /// </summary>
        public void RemoveDozerPushCycle(DozerPushCycle dozerPushCycle)
        {
            if (dozerPushCycle.UtcStart.HasValue)
            {
                _dozerPushCycles.Remove(dozerPushCycle.UtcStart.Value);
            }
        }
        
        public void ClearDozerPushCycles()
        {
            _dozerPushCycles.Clear();
        }
        
        public void AddEvent(Event ev)
        {
            Events.Add(ev);
        }

        public void RemoveEvent(Event ev)
        {
            Events.Remove(ev);
        }

        public void ClearEvents()
        {
            Events.Clear();
        }


        /// <summary>
        /// Keyed by UtcLoad. A cycle with a null UtcLoad returns false without touching the series,
        /// and that check is what keeps the cast below from throwing.
        /// </summary>
        public bool TryAddTruckLoadCycle(TruckLoadCycle loadCycle)
        {
            if (loadCycle.UtcLoad == null)
            {
                return false;
            }
            return TruckLoadCycles.TryAdd((DateTime)loadCycle.UtcLoad, loadCycle);
        }

        /// <summary>
        /// Keyed by UtcEnd, not UtcLoad, matching RemoveLoaderGenLoadCycle; a null UtcEnd returns
        /// false.
        /// </summary>
        public bool TryAddLoaderGenLoadCycle(LoaderLoadCycle loadCycle)
        {
            if (loadCycle.UtcEnd == null)
            {
                return false;
            }
            return LoaderGenLoadCycles.TryAdd((DateTime)loadCycle.UtcEnd, loadCycle);
        }


        /// <summary>
        /// Must use the same key as TryAddTruckLoadCycle, UtcLoad, or the entry would not be found;
        /// a null UtcLoad does nothing.
        /// </summary>
        public void RemoveTruckLoadCycle(TruckLoadCycle loadCycle)
        {
            if (loadCycle.UtcLoad != null)
            {
                TruckLoadCycles.Remove((DateTime)loadCycle.UtcLoad);
            }
        }

        public void RemoveLoaderGenLoadCycle(LoaderLoadCycle loadCycle)
        {
            if (loadCycle.UtcEnd != null)
            {
                LoaderGenLoadCycles.Remove((DateTime)loadCycle.UtcEnd);
            }
        }

        /// <summary>
        /// Same keying as TryAddTruckLoadCycle, but the cycle goes into LoaderLoadCycles instead.
        /// </summary>
        public bool TryAddLoaderLoadCycle(TruckLoadCycle loadCycle)
        {
            if (loadCycle.UtcLoad == null)
            {
                return false;
            }
            return LoaderLoadCycles.TryAdd((DateTime)loadCycle.UtcLoad, loadCycle);
        }

        public void RemoveLoaderLoadCycle(TruckLoadCycle loadCycle)
        {
            if (loadCycle.UtcLoad != null)
            {
                LoaderLoadCycles.Remove((DateTime)loadCycle.UtcLoad);
            }
        }
        
        /// <summary>
        /// Clears both TruckLoadCycle series but leaves LoaderGenLoadCycles, which has its own
        /// ClearLoaderGenLoadCycles.
        /// </summary>
        public void ClearLoadCycles()
        {
            TruckLoadCycles.Clear();
            LoaderLoadCycles.Clear();
        }

        public void ClearLoaderGenLoadCycles()
        {
            LoaderGenLoadCycles.Clear();
        }

        
        /// <summary>
        /// Drops records with no UtcStart, then picks the series from the record's runtime type,
        /// and any subtype not listed below is ignored without notice. The TryAdd result is
        /// discarded, so callers cannot tell whether a record was stored.
        /// </summary>
        public void AddTimedStatusRecord(TimedStatusRecord record)
        {
            if (record.UtcStart == null)
            {
                return;
            }

            switch (record)
            {
                case OperatorTimedStatusRecord operatorTimedStatusRecord:
                    OperatorTimedStatusRecords.TryAdd(operatorTimedStatusRecord);
                    break;
                case ActivityTimedStatusRecord activityTimedStatusRecord:
                    ActivityTimedStatusRecords.TryAdd(activityTimedStatusRecord);
                    break;
                case DelayTimedStatusRecord delayTimedStatusRecord:
                    DelayTimedStatusRecords.TryAdd(delayTimedStatusRecord);
                    break;
                case UtilisationRecord utilisationRecord:
                    UtilisationTimedStatusRecords.TryAdd(utilisationRecord);
                    break;
                case PamsdUpTimedStatusRecord pamsdUpTimedStatusRecord:
                    PamsdUpTimedStatusRecords.TryAdd(pamsdUpTimedStatusRecord);
                    break;
            }
        }

        /// <summary>
        /// Unlike AddTimedStatusRecord, there is no UtcStart check here; the whole record is passed
        /// to the matching series' Remove.
        /// </summary>
        public void RemoveTimedStatusRecord(TimedStatusRecord record)
        {
            switch (record)
            {
                case OperatorTimedStatusRecord operatorTimedStatusRecord:
                    OperatorTimedStatusRecords.Remove(operatorTimedStatusRecord);
                    break;
                case ActivityTimedStatusRecord activityTimedStatusRecord:
                    ActivityTimedStatusRecords.Remove(activityTimedStatusRecord);
                    break;
                case DelayTimedStatusRecord delayTimedStatusRecord:
                    DelayTimedStatusRecords.Remove(delayTimedStatusRecord);
                    break;
                case UtilisationRecord utilisationRecord:
                    UtilisationTimedStatusRecords.Remove(utilisationRecord);
                    break;
                case PamsdUpTimedStatusRecord pamsdUpTimedStatusRecord:
                    PamsdUpTimedStatusRecords.Remove(pamsdUpTimedStatusRecord);
                    break;
            }
        }

        public void ClearTimedStatusRecords()
        {
            OperatorTimedStatusRecords.Clear();
            ActivityTimedStatusRecords.Clear();
            DelayTimedStatusRecords.Clear();
            UtilisationTimedStatusRecords.Clear();
            PamsdUpTimedStatusRecords.Clear();
        }

        /// <summary>
        /// Keyed by UtcDate with no null check, unlike the load cycle methods; RemovePosition uses
        /// the same key.
        /// </summary>
        public bool TryAddPosition(GpsPosition position)
        {
            return Positions.TryAdd(position.UtcDate, position);
        }

        public void RemovePosition(GpsPosition position)
        {
            Positions.Remove(position.UtcDate);
        }

        public void ClearPositions()
        {
            Positions.Clear();
        }


        /// <summary>
        /// Only four parameter ids are kept, each in its own series keyed by UtcReadingTime. For
        /// example, a value with id 0x1f000411 read at time T goes into LoadingRadius under T,
        /// while any id not listed falls to default and returns false without being stored.
        /// </summary>
        public bool TryAddParameterValue(ParameterValue parameterValue)
        {
            switch (parameterValue.ParameterId)
            {
                case 0x19000003:
                    return FuelLevelPercent.TryAdd(parameterValue.UtcReadingTime, parameterValue);
                case 0x1900001a:
                    return FuelLevelRemaining.TryAdd(parameterValue.UtcReadingTime, parameterValue);
                case 0x1f000410:
                    return QueuingRadius.TryAdd(parameterValue.UtcReadingTime, parameterValue);
                case 0x1f000411:
                    return LoadingRadius.TryAdd(parameterValue.UtcReadingTime, parameterValue);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the same id-to-series routing as TryAddParameterValue; ids not listed do nothing.
        /// </summary>
        public void RemoveParameterValue(ParameterValue parameterValue)
        {
            switch (parameterValue.ParameterId)
            {
                case 0x19000003:
                    FuelLevelPercent.Remove(parameterValue.UtcReadingTime);
                    break;
                case 0x1900001a:
                    FuelLevelRemaining.Remove(parameterValue.UtcReadingTime);
                    break;
                case 0x1f000410:
                    QueuingRadius.Remove(parameterValue.UtcReadingTime);
                    break;
                case 0x1f000411:
                    LoadingRadius.Remove(parameterValue.UtcReadingTime);
                    break;
            }
        }

        /// <summary>
        /// Clears only the four series that TryAddParameterValue routes into.
        /// </summary>
        public void ClearParameterValues()
        {
            FuelLevelPercent.Clear();
            FuelLevelRemaining.Clear();
            QueuingRadius.Clear();
            LoadingRadius.Clear();
        }


        /// <summary>
        /// Keyed by UtcTimestamp, the same key RemoveServiceMeterReading uses.
        /// </summary>
        public bool TryAddServiceMeterReading(ServiceMeterReading serviceMeterReading)
        {
            return ServiceMeterReadings.TryAdd(serviceMeterReading.UtcTimestamp, serviceMeterReading);
        }

        public void RemoveServiceMeterReading(ServiceMeterReading serviceMeterReading)
        {
            ServiceMeterReadings.Remove(serviceMeterReading.UtcTimestamp);
        }

        public void ClearServiceMeterReadings()
        {
            ServiceMeterReadings.Clear();
        }

        
        /// <summary>
        /// Pre-start results are keyed by their UtcEnd time, and RemovePreStartResult looks them up
        /// by that same time.
        /// </summary>
        public bool TryAddPreStartResult(PreStartResult entity)
        {
            return PreStartResults.TryAdd(entity.UtcEnd, entity);
        }

        public void RemovePreStartResult(PreStartResult entity)
        {
            PreStartResults.Remove(entity.UtcEnd);
        }

        public void ClearPreStartResults()
        {
            PreStartResults.Clear();
        }
    }
}
