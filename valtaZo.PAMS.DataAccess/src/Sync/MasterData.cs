/*
 * Fetches all master data in one request to "/sync/all" and splits the single XML response into
 * the lists of a MasterDataDto. The ListFilter and modifiedSince values go into that one request,
 * so every list in the result is filtered the same way. Each list class picks its own element kind
 * out of the shared response, and ToArray builds each list at once. Rules arrive as one list and
 * are partitioned by RuleType into typed rule wrappers.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    /// <summary>
    /// This class hides the complexity of initializing the lists used in 
    /// a <see cref="MasterDataDto"/> object.
    /// Also it makes sure that the filter is applied uniformly
    /// for all the lists in the DTO objects.
    /// </summary>
    internal static class MasterData
    {   
        #region Public methods

        /// <summary>
        /// The request comes first and the parse second: SyncClient builds the URL, performs the
        /// GET and returns the loaded root element, which goes unchanged to
        /// CreateObjectFromResponse. listFilter becomes the enabled query parameter, and a null
        /// modifiedSince leaves the modified parameter off the query.
        /// </summary>
        public static MasterDataDto GetMasterData(SessionToken token, ListFilter listFilter, DateTime? modifiedSince)
        {              
            return CreateObjectFromResponse(SyncClient.GetResponse(token, "/sync/all", listFilter, modifiedSince));
        }
        #endregion Public methods

        #region Private methods
        private static MasterDataDto CreateObjectFromResponse(XElement response)
        {
            // Every list object gets the same response element and selects its own element name
            // from it. ToArray forces each list to be fully built before the DTO is returned.
            MasterDataDto master = new MasterDataDto
            {
                Activities = new Activities().CreateObjectsFromResponse(response).ToArray(),
                DelayCodes = new DelayCodes().CreateObjectsFromResponse(response).ToArray(),
                Devices = new Devices().CreateObjectsFromResponse(response).ToArray(),
                DeviceTypes = new DeviceTypes().CreateObjectsFromResponse(response).ToArray(),
                EventCodeInfos = new EventCodes().CreateObjectsFromResponse(response).ToArray(),
                Geofences = new Geofences().CreateObjectsFromResponse(response).ToArray(),
                LoadGroups = new LoadGroups().CreateObjectsFromResponse(response).ToArray(),
                Materials = new Materials().CreateObjectsFromResponse(response).ToArray(),
                Operators = new Operators().CreateObjectsFromResponse(response).ToArray(),
                PredefinedTxts = new PredefinedTextMessages().CreateObjectsFromResponse(response).ToArray(),
                Shifts = new Shifts().CreateObjectsFromResponse(response).ToArray(),
                RequiredVersions = new RequiredVersions().CreateObjectsFromResponse(response).ToArray(),
                PreStartChecks = new PreStartChecks().CreateObjectsFromResponse(response).ToArray(),
                PreStartCheckLists = new PreStartCheckLists().CreateObjectsFromResponse(response).ToArray(),
                PreStartCheckListRules = new PreStartCheckListRules().CreateObjectsFromResponse(response).ToArray(),
                SpatialModels = new SpatialModels().CreateObjectsFromResponse(response).ToArray(),
                FixedObjects = new FixedObjects().CreateObjectsFromResponse(response).ToArray(),
                VehicleDefects = new VehicleDefects().CreateObjectsFromResponse(response).ToArray(),
                Tagsets = new Tagsets().CreateObjectsFromResponse(response).ToArray(),
                Tags = new Tags().CreateObjectsFromResponse(response).ToArray()
            };

            // Rules are decoded once into an array, so each partition query below rescans the same
            // objects instead of parsing the response again. A rule whose RuleType matches none of
            // the queries goes into no list and does not appear in the DTO.
            Rule[] rules = new Rules().CreateObjectsFromResponse(response).ToArray();
            // Each query keeps rules of exactly one RuleType and wraps every match in its typed
            // class through that class's constructor taking a Rule.
            master.ExclusionRules = (from r in rules
                                   where r.RuleType == RuleType.Exclusion
                                   select new ExclusionRule(r)).ToArray();
            master.KeepOutRules = (from r in rules
                                   where r.RuleType == RuleType.KeepOut
                                   select new KeepOutRule(r)).ToArray();
            master.SpeedLimitRules = (from r in rules
                                   where r.RuleType == RuleType.SpeedLimit
                                   select new SpeedLimitRule(r)).ToArray();
            // RuleType.Proximity rules fill VehicleProtectionRules, so here the list name differs
            // from the type name.
            master.VehicleProtectionRules = (from r in rules
                                   where r.RuleType == RuleType.Proximity
                                   select new VehicleProtectionRule(r)).ToArray();
            master.CommsMonitoringRules = (from r in rules
                                   where r.RuleType == RuleType.CommsMonitoring
                                   select new CommsMonitoringRule(r)).ToArray();
            // ActivityMap and DelayCodeMap are filled with mapping rules of their own types in the
            // same way as the rule lists.
            master.ActivityMap = (from r in rules
                                  where r.RuleType == RuleType.ActivityMap
                                  select new ActivityMapRule(r)).ToArray();
            master.DelayCodeMap = (from r in rules
                                  where r.RuleType == RuleType.DelayCodeMap
                                  select new DelayCodeMapRule(r)).ToArray();
            master.TargetPayloadRules = (from r in rules
                                   where r.RuleType == RuleType.TargetPayload
                                   select new TargetPayloadRule(r)).ToArray();
            master.MaterialDestinationRules = (from r in rules
                                   where r.RuleType == RuleType.MaterialDestination
                                   select new MaterialDestinationRule(r)).ToArray();
            // AutoLogoff rules are split in two by the MaterialMismatch_DumpWarning bit: a rule
            // with the bit clear goes here, and a rule with the bit set goes to
            // ActivityDelayLogoffRules below. The two conditions are exact opposites, so every
            // AutoLogoff rule lands in exactly one of the two lists. For example, an AutoLogoff
            // rule with no RuleFlags bits set goes to AutoLogoffRules.
            master.AutoLogoffRules = (from r in rules
                                   where r.RuleType == RuleType.AutoLogoff 
                                   && ((r.RuleFlags & RuleFlags.MaterialMismatch_DumpWarning) == 0)
                                   select new AutoLogoffRule(r)).ToArray();
            // The counterpart of the query above: same RuleType with the flag bit set; other
            // RuleFlags bits do not affect the choice.
            master.ActivityDelayLogoffRules = (from r in rules
                                               where r.RuleType == RuleType.AutoLogoff
                                               && ((r.RuleFlags & RuleFlags.MaterialMismatch_DumpWarning) != 0)
                                               select new ActivityDelayLogoffRule(r)).ToArray();
            master.TimeInGeofenceRules = (from r in rules
                                   where r.RuleType == RuleType.TimeInGeofence
                                   select new TimeInGeofenceRule(r)).ToArray();
            master.MaterialMismatchRules = (from r in rules
                                   where r.RuleType == RuleType.MaterialMismatch
                                   select new MaterialMismatchRule(r)).ToArray();
            master.FixedObjectProximitiRules = (from r in rules
                                                where r.RuleType == RuleType.FixedObjectProximityRule
                                                select new FixedObjectProximitiRule(r)).ToArray();

            // The remaining lists follow the same one-RuleType-per-list pattern, with no RuleFlags
            // checks.
            master.CoastingInNeutralRules = (from r in rules
                                       where r.RuleType == RuleType.CoastingInNeutral
                                       select new CoastingInNeutralRule(r)).ToArray();
            master.EngineOverspeedRules = (from r in rules
                                       where r.RuleType == RuleType.EngineOverspeed
                                       select new EngineOverspeedRule(r)).ToArray();
            master.EngineUnderspeedRules = (from r in rules
                                           where r.RuleType == RuleType.EngineUnderspeed
                                           select new EngineUnderspeedRule(r)).ToArray();
            master.BrakeOverheatingRules = (from r in rules
                                           where r.RuleType == RuleType.BrakeOverheat
                                           select new BrakeOverheatingRule(r)).ToArray();
            master.BodyUpInMotionRules = (from r in rules
                                           where r.RuleType == RuleType.BodyUpInMotion
                                           select new BodyUpInMotionRule(r)).ToArray();
            master.TransmissionAbuseRules = (from r in rules
                                           where r.RuleType == RuleType.TransmissionAbuse
                                           select new TransmissionAbuseRule(r)).ToArray();
            master.GearSelectionRules = (from r in rules
                                           where r.RuleType == RuleType.GearSelection
                                           select new GearSelectionRule(r)).ToArray();
            master.ServiceBrakeRules = (from r in rules
                                           where r.RuleType == RuleType.ServiceBrake
                                           select new ServiceBrakeRule(r)).ToArray();
            master.PayloadOverloadRules = (from r in rules
                                           where r.RuleType == RuleType.PayloadOverload
                                           select new PayloadOverloadRule(r)).ToArray();

            // Every rule list set above is a non-null array, empty when no rule of its type was
            // received.
            return master;
        }       
        #endregion Private methods        
    }
}
