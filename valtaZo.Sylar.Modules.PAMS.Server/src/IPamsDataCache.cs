/*
 * Persists and restores PAMS data together with a source identification string and a UTC
 * timestamp. Master data has its own pair of calls keyed by a last-modified time. Each entity kind
 * has a Save taking a sequence and a TryLoad filling a caller-supplied collection, keyed by a
 * query start time. Every entity TryLoad needs a MasterData instance, so master data must be at
 * hand before any entity kind is loaded. The out parameters of each TryLoad correspond to the
 * same-named Save arguments, and a false result means nothing was loaded.
 */
using System;
using System.Collections.Generic;


namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IPamsDataCache
    {
        /// <summary>
        /// Stores the whole MasterData object with the time it was last modified, which
        /// TryLoad(MasterData, ...) later reports back.
        /// </summary>
        void Save(MasterData masterData, string sourceIdentificationString, DateTime utcLastModifiedTime);

        /// <summary>
        /// Each entity overload records the sequence with the UTC start of the query that produced
        /// it; one overload exists per entity kind, and the overload is chosen at compile time from
        /// the element type.
        /// </summary>
        void Save(IEnumerable<DozerPushCycle> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<DefectReport> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<Event> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<TruckLoadCycle> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<LoaderLoadCycle> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<PlantManagerCycle> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<TimedStatusRecord> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<GpsPosition> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<OperatorMessage> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<ServiceMeterReading> entities, string sourceIdentificationString, DateTime utcQueryStart);
        void Save(IEnumerable<ParameterValue> entities, string sourceIdentificationString, DateTime utcQueryStart);

        void Save(IEnumerable<MachinePose> entities, string sourceIdentificationString, DateTime utcQueryStart);

        /// <summary>
        /// Takes the caller's MasterData instance rather than returning a new one; on success the
        /// out values give the stored source string and last-modified time.
        /// </summary>
        bool TryLoad(MasterData masterData, out string sourceIdentificationString, out DateTime utcLastModifiedTime);

        /// <summary>
        /// The caller owns targetCollection and receives loaded entities in it; MasterData is
        /// passed alongside so the load has it available when building entities.
        /// </summary>
        bool TryLoad(ICollection<DozerPushCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime);
        bool TryLoad(ICollection<DefectReport> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime);
        bool TryLoad(ICollection<Event> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime);
        bool TryLoad(ICollection<TruckLoadCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime);
        bool TryLoad(ICollection<LoaderLoadCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime);
        bool TryLoad(ICollection<PlantManagerCycle> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryStartTime);
        bool TryLoad(ICollection<TimedStatusRecord> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryUtcStartTime);
        bool TryLoad(ICollection<GpsPosition> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryUtcStartTime);
        bool TryLoad(ICollection<OperatorMessage> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryUtcStartTime);
        bool TryLoad(ICollection<ParameterValue> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryUtcStartTime);
        bool TryLoad(ICollection<ServiceMeterReading> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryUtcStartTime);
        bool TryLoad(ICollection<MachinePose> targetCollection, MasterData masterData, out string sourceIdentificationString, out DateTime utcQueryUtcStartTime);
    }
}
