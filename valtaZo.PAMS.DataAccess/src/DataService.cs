using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;

namespace valtaZo.PAMS.DataAccess
{
    [PublicAPI]
    public class DataService : IDataService
    {
        /// <summary>
        /// Login
        /// </summary>
        /// <param name="token"></param>
        public void Login([NotNull] SessionToken token)
        {
            var server = new Live.Server(token);
            server.Login();
        }

        /// <summary>
        /// Gets the parameter data values.
        /// </summary>
        /// <returns>The parameter data values.</returns>
        /// <param name="token">The session token.</param>
        /// <param name="parameterIds">The IDs of the parameter data to be retrieved.</param>
        /// <param name="modifiedSince">Cut-off date for retrieved records.</param>
        public IEnumerable<ParameterValue> GetParameterValues([NotNull] SessionToken token, [NotNull] IEnumerable<UInt32> parameterIds, DateTime? modifiedSince)
        {
            var parameters = new Live.Params(token);
            return parameters.GetEntities(parameterIds, modifiedSince);
        }

        /// <summary>
        /// Gets all active defect reports (not resolved).
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <returns>Collection of defect reports.</returns>
        public IEnumerable<DefectReport> GetActiveDefectReports([NotNull] SessionToken token)
        {
            var defectReports = new Live.DefectReports(token);
            return defectReports.Download();
        }

        /// <summary>
        /// Gets all active events (not expired).
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <returns>Collection of events.</returns>
        public IEnumerable<PamsEvent> GetActiveEvents([NotNull] SessionToken token)
        {
            var events = new Live.Events(token);
            return events.DownloadEvents();
        }

        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="parameterIds">Parameter identifiers.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="id">Last downloaded PK</param>
        /// <returns>The parameter values.</returns>
        public IEnumerable<ParameterValue> GetParameterValues([NotNull] SessionToken token, int? deviceId, IEnumerable<UInt32> parameterIds, DateTime? startTime, DateTime? endTime, long? id)
        {
            try
            {
                var procedure = new Ic.ParameterHistoryProcedure(token);
                return procedure.GetEntities(deviceId, parameterIds, startTime, endTime, id, null, null).ToList();
            }
            catch (OutOfMemoryException) when (token.ParameterBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.ParameterBatchSize = Math.Max(token.ParameterBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.ParameterBatchSize)} reduced to {token.ParameterBatchSize}. Retrying query...");
                return GetParameterValues(token, deviceId, parameterIds, startTime, endTime, id);
            }
        }

        /// <summary>
        /// Gets parameter values from the Id.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="parameterIds">Parameter identifiers.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        /// <returns>The parameter values.</returns>
        public IEnumerable<ParameterValue> GetParameterValues([NotNull] SessionToken token, int? deviceId, IEnumerable<UInt32> parameterIds, long id, int count)
        {
            try
            {
                var procedure = new Ic.ParameterHistoryProcedure(token);
                return procedure.GetEntities(deviceId, parameterIds, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.ParameterBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.ParameterBatchSize = Math.Max(token.ParameterBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.ParameterBatchSize)} reduced to {token.ParameterBatchSize}. Retrying query...");
                return GetParameterValues(token, deviceId, parameterIds, id, count);
            }
        }

        /// <summary>
        /// Gets the Dozer Push Cycle records.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        /// <returns>The parameter values.</returns>
        public IEnumerable<DozerPushCycle> GetDozerPushCycles([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            try
            {
                var procedure = new Ic.DozerPushCycleProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince).ToList();
            }
            catch (OutOfMemoryException) when (token.DozerPushCycleBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.DozerPushCycleBatchSize = Math.Max(token.DozerPushCycleBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.DozerPushCycleBatchSize)} reduced to {token.DozerPushCycleBatchSize}. Retrying query...");
                return GetDozerPushCycles(token, deviceId, startTime, endTime, modifiedSince);
            }
        }

        /// <summary>
        /// Gets the Dozer Push Cycle records from last id.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        /// <returns></returns>
        public IEnumerable<DozerPushCycle> GetDozerPushCycles([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.DozerPushCycleProcedure(token);
                return procedure.GetEntities(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.DozerPushCycleBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.DozerPushCycleBatchSize = Math.Max(token.DozerPushCycleBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.DozerPushCycleBatchSize)} reduced to {token.DozerPushCycleBatchSize}. Retrying query...");
                return GetDozerPushCycles(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        /// <returns></returns>
        public IEnumerable<PamsEvent> GetEvents([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            try
            {
                var procedure = new Ic.EventsProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince).ToList();
            }
            catch (OutOfMemoryException) when (token.EventBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.EventBatchSize = Math.Max(token.EventBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.EventBatchSize)} reduced to {token.EventBatchSize}. Retrying query...");
                return GetEvents(token, deviceId, startTime, endTime, modifiedSince);
            }
        }

        /// <summary>
        /// Gets the events from last id.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        /// <returns>The parameter values.</returns>
        public IEnumerable<PamsEvent> GetEvents([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.EventsProcedure(token);
                return procedure.GetEntities(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.EventBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.EventBatchSize = Math.Max(token.EventBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.EventBatchSize)} reduced to {token.EventBatchSize}. Retrying query...");
                return GetEvents(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the historical positions.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="id">Last downloaded PK</param>
        /// <returns>The positions history.</returns>
        public IEnumerable<GnssPosition> GetPositions([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id)
        {
            try
            {
                var procedure = new Ic.PositionHistoryProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, id, null, null).ToList();
            }
            catch (OutOfMemoryException) when (token.PositionBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.PositionBatchSize = Math.Max(token.PositionBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.PositionBatchSize)} reduced to {token.PositionBatchSize}. Retrying query...");
                return GetPositions(token, deviceId, startTime, endTime, id);
            }
        }

        /// <summary>
        /// Gets the positions from the Id.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        /// <returns>The positions.</returns>
        public IEnumerable<GnssPosition> GetPositions([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.PositionHistoryProcedure(token);
                return procedure.GetEntities(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.PositionBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.PositionBatchSize = Math.Max(token.PositionBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.PositionBatchSize)} reduced to {token.PositionBatchSize}. Retrying query...");
                return GetPositions(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the service meter measurements.
        /// </summary>
        /// <returns>The service meter measurements.</returns>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start time.</param>
        /// <param name="endTime">End time.</param>
        /// <param name="id">Last Downloaded PK.</param>
        public IEnumerable<ServiceMeterReading> GetServiceMeterReadings([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id)
        {
            try
            {
                var procedure = new Ic.ServiceMeterHistoryProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, id, null, null).ToList();
            }
            catch (OutOfMemoryException) when (token.ServiceMeterReadingBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.ServiceMeterReadingBatchSize = Math.Max(token.ServiceMeterReadingBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.ServiceMeterReadingBatchSize)} reduced to {token.ServiceMeterReadingBatchSize}. Retrying query...");
                return GetServiceMeterReadings(token, deviceId, startTime, endTime, id);
            }
        }

        /// <summary>
        /// Gets the service meter readings.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        /// <returns></returns>
        public IEnumerable<ServiceMeterReading> GetServiceMeterReadings([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            try
            {
                var procedure = new Ic.ServiceMeterHistoryProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince).ToList();
            }
            catch (OutOfMemoryException) when (token.ServiceMeterReadingBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.ServiceMeterReadingBatchSize = Math.Max(token.ServiceMeterReadingBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.ServiceMeterReadingBatchSize)} reduced to {token.ServiceMeterReadingBatchSize}. Retrying query...");
                return GetServiceMeterReadings(token, deviceId, startTime, endTime, modifiedSince);
            }
        }

        /// <summary>
        /// Gets the service meter measurements since last downloaded Id.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The last PK.</param>
        /// <param name="count">The row count.</param>
        /// <returns>The service meter measurements.</returns>
        public IEnumerable<ServiceMeterReading> GetServiceMeterReadings([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.ServiceMeterHistoryProcedure(token);
                return procedure.GetEntities(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.ServiceMeterReadingBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.ServiceMeterReadingBatchSize = Math.Max(token.ServiceMeterReadingBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.ServiceMeterReadingBatchSize)} reduced to {token.ServiceMeterReadingBatchSize}. Retrying query...");
                return GetServiceMeterReadings(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the truck loadcycle history.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        /// <returns></returns>
        public IEnumerable<TruckLoadCycle> GetTruckLoadCycles([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            try
            {
                var procedure = new Ic.TruckLoadCycleHistoryProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince).ToList();
            }
            catch (OutOfMemoryException) when (token.TruckLoadCycleBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.TruckLoadCycleBatchSize = Math.Max(token.TruckLoadCycleBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.TruckLoadCycleBatchSize)} reduced to {token.TruckLoadCycleBatchSize}. Retrying query...");
                return GetTruckLoadCycles(token, deviceId, startTime, endTime, modifiedSince);
            }
        }

        /// <summary>
        /// Gets the Truck LoadCycles history.
        /// </summary>
        /// <returns>The load cycles.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The last PK.</param>
        /// <param name="count">The row count.</param>
        public IEnumerable<TruckLoadCycle> GetTruckLoadCycles([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.TruckLoadCycleHistoryProcedure(token);
                return procedure.GetEntities(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.TruckLoadCycleBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.TruckLoadCycleBatchSize = Math.Max(token.TruckLoadCycleBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.TruckLoadCycleBatchSize)} reduced to {token.TruckLoadCycleBatchSize}. Retrying query...");
                return GetTruckLoadCycles(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the loader loadcycle history.
        /// </summary>
        public IEnumerable<LoaderLoadCycle> GetLoaderLoadCycles([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            try
            {
                var procedure = new Ic.LoaderLoadCycleHistoryProcedure(token);
                return procedure.GetEntitiesInclPasses(deviceId, startTime, endTime, null, null, modifiedSince).ToList();
            }
            catch (OutOfMemoryException) when (token.LoaderLoadCycleBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.LoaderLoadCycleBatchSize = Math.Max(token.LoaderLoadCycleBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.LoaderLoadCycleBatchSize)} reduced to {token.LoaderLoadCycleBatchSize}. Retrying query...");
                return GetLoaderLoadCycles(token, deviceId, startTime, endTime, modifiedSince);
            }
        }

        /// <summary>
        /// Gets the Loader LoadCycles history.
        /// </summary>
        /// <returns>The load cycles.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">ID.</param>
        /// <param name="count">Count.</param>
        public IEnumerable<LoaderLoadCycle> GetLoaderLoadCycles([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.LoaderLoadCycleHistoryProcedure(token);
                return procedure.GetEntitiesInclPasses(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.LoaderLoadCycleBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.LoaderLoadCycleBatchSize = Math.Max(token.LoaderLoadCycleBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.LoaderLoadCycleBatchSize)} reduced to {token.LoaderLoadCycleBatchSize}. Retrying query...");
                return GetLoaderLoadCycles(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the timed status history.
        /// </summary>
        public IEnumerable<TimedStatus> GetTimedStatus([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            try
            {
                var procedure = new Ic.TimedStatusHistoryProcedure(token);
                return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince).ToList();
            }
            catch (OutOfMemoryException) when (token.TimedStatusBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.TimedStatusBatchSize = Math.Max(token.TimedStatusBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.TimedStatusBatchSize)} reduced to {token.TimedStatusBatchSize}. Retrying query...");
                return GetTimedStatus(token, deviceId, startTime, endTime, modifiedSince);
            }
        }

        public IEnumerable<TimedStatus> GetTimedStatus([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            try
            {
                var procedure = new Ic.TimedStatusHistoryProcedure(token);
                return procedure.GetEntities(deviceId, null, null, id, count, null).ToList();
            }
            catch (OutOfMemoryException) when (token.TimedStatusBatchSize > Properties.Settings.Default.MinimumBatchSize)
            {
                token.TimedStatusBatchSize = Math.Max(token.TimedStatusBatchSize / 2, Properties.Settings.Default.MinimumBatchSize);
                Trace.TraceWarning($"Query resulted in OutOfMemoryException. {nameof(token.TimedStatusBatchSize)} reduced to {token.TimedStatusBatchSize}. Retrying query...");
                return GetTimedStatus(token, deviceId, id, count);
            }
        }

        /// <summary>
        /// Gets the Plant Manager Cycles history.
        /// </summary>
        /// <returns>The Plant Manager history.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        public IEnumerable<PlantManagerCycle> GetPlantManagerCycles([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            var procedure = new Ic.PlantManagerCycleHistoryProcedure(token);
            return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince);
        }

        /// <summary>
        /// Gets the plant manager cycles history.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        /// <returns></returns>
        public IEnumerable<PlantManagerCycle> GetPlantManagerCycles([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            var procedure = new Ic.PlantManagerCycleHistoryProcedure(token);
            return procedure.GetEntities(deviceId, null, null, id, count, null);
        }

        /// <summary>
        /// Gets the Operator Text Messages history.
        /// </summary>
        /// <returns>The text messages.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        public IEnumerable<TextMessage> GetTextMessages([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            var procedure = new Ic.OperatorTxtHistoryProcedure(token);
            return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince);
        }

        /// <summary>
        /// Gets the Operator Text Messages from the Id.
        /// </summary>
        /// <returns>The text messages.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        public IEnumerable<TextMessage> GetTextMessages([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            var procedure = new Ic.OperatorTxtHistoryProcedure(token);
            return procedure.GetEntities(deviceId, null, null, id, count, null);
        }

        /// <summary>
        /// Gets the defect reports.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="modifiedSince">Modified since date.</param>
        public IEnumerable<DefectReport> GetDefectReports([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince)
        {
            var procedure = new Ic.DefectReportHistoryProcedure(token);
            return procedure.GetEntities(deviceId, startTime, endTime, null, null, modifiedSince);
        }

        /// <summary>
        /// Gets the defect reports from the Id.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        public IEnumerable<DefectReport> GetDefectReports([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            var procedure = new Ic.DefectReportHistoryProcedure(token);
            return procedure.GetEntities(deviceId, null, null, id, count, null);
        }

        /// <summary>
        /// Gets the Prestart Results.
        /// </summary>
        /// <returns>The Prestart Results.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="id">Last downloaded PK</param>
        public IEnumerable<PreStartResult> GetPreStartResults([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id)
        {
            var procedure = new Ic.PreStartResultHistoryProcedure(token);
            return procedure.GetEntities(deviceId, startTime, endTime, id, null, null);
        }

        /// <summary>
        /// Gets the Prestart Results from the Id.
        /// </summary>
        /// <returns>The Prestart Results.</returns>
        /// <param name="token">Token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">ID.</param>
        /// <param name="count">Count.</param>
        public IEnumerable<PreStartResult> GetPreStartResults([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            var procedure = new Ic.PreStartResultHistoryProcedure(token);
            return procedure.GetEntities(deviceId, null, null, id, count, null);
        }

        /// <summary>
        /// Gets the machine pose data.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="id">The Id.</param>
        /// <param name="count">The row count.</param>
        /// <returns></returns>
        public IEnumerable<MachinePose> GetMachinePose([NotNull] SessionToken token, int? deviceId, long id, int count)
        {
            var procedure = new Ic.MachinePoseHistoryProcedure(token);
            return procedure.GetEntities(deviceId, null, null, id, count, null);
        }

        /// <summary>
        /// Gets the machine pose data.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="startTime">Start-time.</param>
        /// <param name="endTime">End-time.</param>
        /// <param name="id">Last downloaded PK.</param>
        /// <returns></returns>
        public IEnumerable<MachinePose> GetMachinePoseHistory([NotNull] SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id = null)
        {
            var procedure = new Ic.MachinePoseHistoryProcedure(token);
            return procedure.GetEntities(deviceId, startTime, endTime, id, null, null);
        }

        #region Masterdata Methods

        /// <summary>
        /// Gets the master data.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">List filter.</param>
        /// <param name="modifiedSince">Modified since.</param>
        /// <returns>The master data.</returns>
        public MasterDataDto GetMasterData([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return Sync.MasterData.GetMasterData(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the activities.
        /// </summary>
        public IEnumerable<Activity> GetActivities([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var activities = new Sync.Activities();
            return activities.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        public IEnumerable<Device> GetDevices([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var devices = new Sync.Devices();
            return devices.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the delay codes.
        /// </summary>
        public IEnumerable<DelayCode> GetDelayCodes([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var delayCodes = new Sync.DelayCodes();
            return delayCodes.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the device types.
        /// </summary>
        public IEnumerable<DeviceType> GetDeviceTypes([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var deviceTypes = new Sync.DeviceTypes();
            return deviceTypes.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the event codes.
        /// </summary>
        public IEnumerable<EventCodeInfo> GetEventCodes([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var eventCodes = new Sync.EventCodes();
            return eventCodes.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the geofences.
        /// </summary>
        public IEnumerable<Geofence> GetGeofences([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var geofences = new Sync.Geofences();
            return geofences.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the load groups.
        /// </summary>
        public IEnumerable<LoadGroup> GetLoadGroups([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var loadGroups = new Sync.LoadGroups();
            return loadGroups.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the materials.
        /// </summary>
        public IEnumerable<Material> GetMaterials([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var materials = new Sync.Materials();
            return materials.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the operators.
        /// </summary>
        public IEnumerable<PamsOperator> GetOperators([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var operators = new Sync.Operators();
            return operators.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the parameter codes.
        /// </summary>
        public IEnumerable<ParameterCode> GetParameterCodes([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var parameterCodes = new Sync.ParameterCodes();
            return parameterCodes.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the predefined messages.
        /// </summary>
        public IEnumerable<PredefinedTextMessage> GetPredefinedMessages([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var predefinedMessages = new Sync.PredefinedTextMessages();
            return predefinedMessages.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the shifts.
        /// </summary>
        public IEnumerable<Shift> GetShifts([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var shifts = new Sync.Shifts();
            return shifts.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the versions.
        /// </summary>
        public IEnumerable<SoftwareVersion> GetVersions([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var versions = new Sync.Versions();
            return versions.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the spatial models.
        /// </summary>
        public IEnumerable<SpatialModel> GetSpatialModels([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var versions = new Sync.SpatialModels();
            return versions.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the fixed obstacles.
        /// </summary>
        public IEnumerable<FixedObject> GetFixedObstacle([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var versions = new Sync.FixedObjects();
            return versions.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the exclusion rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<ExclusionRule> GetExclusionRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.Exclusion).Select(rule => new ExclusionRule(rule));
        }

        /// <summary>
        /// Gets the keep-out rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<KeepOutRule> GetKeepOutRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.KeepOut).Select(rule => new KeepOutRule(rule));
        }

        /// <summary>
        /// Gets the trucklane speed-limit rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<SpeedLimitRule> GetSpeedLimitRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.SpeedLimit).Select(rule => new SpeedLimitRule(rule));
        }

        /// <summary>
        /// Gets the vehicle protection rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<VehicleProtectionRule> GetVehicleProtectionRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.Proximity).Select(rule => new VehicleProtectionRule(rule));
        }

        /// <summary>
        /// Gets the comms monitoring rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<CommsMonitoringRule> GetCommsMonitoringRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.CommsMonitoring).Select(rule => new CommsMonitoringRule(rule));
        }

        /// <summary>
        /// Gets the Activity Map rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<ActivityMapRule> GetActivityMapRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.ActivityMap).Select(rule => new ActivityMapRule(rule));
        }

        /// <summary>
        /// Gets the Delay Code Map rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<DelayCodeMapRule> GetDelayCodeMapRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.DelayCodeMap).Select(rule => new DelayCodeMapRule(rule));
        }

        /// <summary>
        /// Gets the shovel load target payload rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<TargetPayloadRule> GetTargetPayloadRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.TargetPayload).Select(rule => new TargetPayloadRule(rule));
        }

        /// <summary>
        /// Gets the material to destination rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<MaterialDestinationRule> GetMaterialDestinationRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.MaterialDestination).Select(rule => new MaterialDestinationRule(rule));
        }

        /// <summary>
        /// Gets the Auto-logoff rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<AutoLogoffRule> GetAutoLogoffRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.AutoLogoff && (rule.RuleFlags & RuleFlags.MaterialMismatch_DumpWarning) == 0).Select(rule => new AutoLogoffRule(rule));
        }

        /// <summary>
        /// Gets the Activity-Delay Auto-logoff rule.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<ActivityDelayLogoffRule> GetActivityDelayLogoffRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.AutoLogoff && (rule.RuleFlags & RuleFlags.MaterialMismatch_DumpWarning) != 0).Select(rule => new ActivityDelayLogoffRule(rule));
        }

        /// <summary>
        /// Gets the time in geo-fence rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<TimeInGeofenceRule> GetTimeInGeofenceRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.TimeInGeofence).Select(rule => new TimeInGeofenceRule(rule));
        }

        /// <summary>
        /// Gets the Material Mismatch rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<MaterialMismatchRule> GetMaterialMismatchRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.MaterialMismatch).Select(rule => new MaterialMismatchRule(rule));
        }

        /// <summary>
        /// Gets the Fixed Object Proximity rule.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<FixedObjectProximitiRule> GetFixedObjectProximityRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            return GetRules(token, listFilter, modifiedSince).Where(rule => rule.RuleType == RuleType.FixedObjectProximityRule).Select(rule => new FixedObjectProximitiRule(rule));
        }

        /// <summary>
        /// Gets the predefined defects.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<PredefinedDefect> GetPredefinedDefects([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var defects = new Sync.VehicleDefects();
            return defects.DownloadList(token, listFilter, modifiedSince);
        }

        private IEnumerable<Rule> GetRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince)
        {
            var rules = new Sync.Rules();
            return rules.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the Pre-Start Checks.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<PreStartCheck> GetPreStartChecks([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var checks = new Sync.PreStartChecks();
            return checks.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the Pre-Start Check Lists.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<PreStartCheckList> GetPreStartCheckLists([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var lists = new Sync.PreStartCheckLists();
            return lists.DownloadList(token, listFilter, modifiedSince);
        }

        /// <summary>
        /// Gets the Pre-Start Check List Rules.
        /// </summary>
        /// <param name="token">The session token.</param>
        /// <param name="listFilter">The list filter.</param>
        /// <param name="modifiedSince">Changed since date.</param>
        /// <returns></returns>
        public IEnumerable<PreStartCheckListRule> GetPreStartCheckListRules([NotNull] SessionToken token, [NotNull] ListFilter listFilter, DateTime? modifiedSince)
        {
            var rules = new Sync.PreStartCheckListRules();
            return rules.DownloadList(token, listFilter, modifiedSince);
        }

        #endregion

        /// <summary>
        /// Commits changes to a collection.
        /// </summary>
        public void CommitEntities([NotNull] SessionToken token, [NotNull] IEnumerable<ListEntityBase> entities)
        {
            var sharedDataLocator = new Sync.SyncUpdates(token);
            IUpdateable[] updateables = entities.ToArray();
            sharedDataLocator.UploadEntities(updateables, token);
        }

        /// <summary>
        /// Commits changes to a collection.
        /// </summary>
        public void CommitEntities([NotNull] SessionToken token, [NotNull] IEnumerable<ModifiableDataEntityBase> entities)
        {
            var sharedDataLocator = new Sync.SyncUpdates(token);
            IUpdateable[] updateables = entities.ToArray();
            sharedDataLocator.UploadEntities(updateables, token);
        }

        /// <summary>
        /// Commits changes to a collection.
        /// </summary>
        public void CommitEntities([NotNull] SessionToken token, [NotNull] IEnumerable<IUpdateable> entities)
        {
            var sharedDataLocator = new Sync.SyncUpdates(token);
            sharedDataLocator.UploadEntities(entities.ToArray(), token);
        }
    }
}
