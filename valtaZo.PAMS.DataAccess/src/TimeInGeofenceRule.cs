/*
 * A TimeInGeofence device rule whose geofence id is read from and written to the wrapped Rule, not
 * stored in a field here.
 */
namespace valtaZo.PAMS.DataAccess
{
    public sealed class TimeInGeofenceRule : DeviceRuleBase
    {
        public TimeInGeofenceRule() : base(RuleType.TimeInGeofence) { }

        internal TimeInGeofenceRule(Rule rule) : base(rule) { }

        public int? GeofenceId
        {
            get { return Rule.GeofenceId; }
            set { Rule.GeofenceId = value; }
        }
    }
}
