/*
 * Polls PAMS for software versions and merges them into the server's Versions collection, keeping
 * one entry per device, module and platform. Each request asks only for versions modified since
 * the newest UtcLastModified held. ClearEntities resets that time, so the next poll fetches
 * everything again. The status shows the modified filter and the count of received items.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Class for controlling HTTP requests for versions
    /// </summary>
    internal sealed class VersionsPollController : DataPollControllerBase<SoftwareVersion>
    {
        private readonly ServerRoot _serverRoot;

        /// <summary>
        /// Null means no modified filter, so the request returns all versions.
        /// </summary>
        private DateTime? _lastModified;

        /// <summary>
        /// Creates a poll controller for versions.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="statusService"></param>
        /// <param name="serverRoot"></param>
        public VersionsPollController(IUnityContainer container, IEventAggregator eventAggregator, IStatusService statusService, ServerRoot serverRoot)
            : base(container, eventAggregator, statusService, serverRoot, TimeSpan.FromMinutes(1), TimeSpan.FromSeconds(10), serverRoot.VersionsReferenceCounter)
        {
            _serverRoot = serverRoot;
        }

        protected override void SendAsyncRequest(Status status, object userState)
        {
            status.Message = "Updating versions from PAMS server";
            status.AdditionalInfo = $"Modified={_lastModified}";

            // A new data service is created for every request and its completion is wired to
            // _pamsDataService_GetListCompleted.
            EventBasedAsynchronousDataService dataService = new EventBasedAsynchronousDataService();
            dataService.GetVersionsCompleted += _pamsDataService_GetListCompleted;

            dataService.GetVersionsAsync(_serverRoot.SessionToken, ListFilter.NoFilter, _lastModified, userState);
        }

        protected override void AddEntities(System.Collections.Generic.IEnumerable<SoftwareVersion> dtos, Status status)
        {
            foreach (SoftwareVersion dto in dtos)
            {
                // Translate the DTO into an entity
                VersionEntity entity = VersionTranslator.ToEntity(dto, _serverRoot.MasterData);

                // SingleOrDefault throws if two entries share this key; the merge below keeps at
                // most one entry per key.
                VersionEntity existingVersion = _serverRoot.Versions.SingleOrDefault(v => v.Device == entity.Device && v.ModuleName == entity.ModuleName && v.PlatformName == entity.PlatformName);
                if (existingVersion != null)
                {
                    // Same id means the same record, so the existing entry is updated in place.
                    if (existingVersion.Id == entity.Id)
                    {
                        entity.CopyTo(existingVersion);
                    }
                    else if (entity.UtcLastModified > existingVersion.UtcLastModified || (entity.UtcLastModified == existingVersion.UtcLastModified && entity.UtcCreated > existingVersion.UtcCreated))
                    {
                        // A different id replaces the existing entry only if it is newer. For
                        // example, both modified at 12:00 but the incoming one created later wins;
                        // an incoming one modified at 11:00 against 12:00 is ignored.
                        _serverRoot.Versions.Remove(existingVersion);
                        _serverRoot.Versions.Add(entity);
                    }
                }
                else
                {
                    _serverRoot.Versions.Add(entity);
                }
            }

            if (_serverRoot.Versions.Any())
            {
                // Taken over all held versions, with null counted as DateTime.MinValue; if every
                // value is null, the filter becomes MinValue instead of null.
                _lastModified = _serverRoot.Versions.Max(e => e.UtcLastModified ?? DateTime.MinValue);
            }

            // Counts every received DTO, including those ignored by the merge.
            status.Epilog = "Got " + dtos.Count();
        }

        protected override void ClearEntities()
        {
            _serverRoot.Versions.Clear();
            // Resetting the filter makes the next request reload the full list into the emptied
            // collection.
            _lastModified = null;
        }
    }

}
