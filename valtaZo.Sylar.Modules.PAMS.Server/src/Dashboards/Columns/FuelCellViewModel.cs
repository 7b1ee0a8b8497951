/*
 * Cell view model for a device's fuel reading, tied to one fixed parameter id passed to the base
 * class. It caps the value at 100, copies it to the row model, and marks data stale once the
 * reading is older than the configured expiration time.
 */
using System;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class FuelCellViewModel : ParameterDataCellViewModelBase
    {
        private readonly ITimeService _timeService;

        public FuelCellViewModel(Device device, ServerRoot serverRoot, Root root, ITimeService timeService)
            : base(device, serverRoot, root, 419430403u)
        {
            _timeService = timeService;
        }

        protected override bool IsUptoDate()
        {
            // Replay data is treated as always current.
            if (_root.TimeMode == TimeMode.Past)
            {
                return true;
            }

            if (Parameter != null)
            {
                DateTime modifiedDate = Parameter.UtcReadingTime;
                if (modifiedDate != default(DateTime))
                {
                    // Fresh only if the reading is newer than DashboardDataExpirationTime; a
                    // reading with no time set counts as stale.
                    return _timeService.UtcNow - Parameter.UtcReadingTime <
                           Settings.Default.DashboardDataExpirationTime;
                }
            }
            return false;
        }

        protected override void OnParameterUpdated()
        {
            base.OnParameterUpdated();
            // Caps the value at 100 before storing it, so a reading of 120 becomes 100; there is
            // no lower bound.
            Parameter.Value = Math.Min(Convert.ToDouble(Parameter.Value), 100d);
            RowModel.FuelPercent = Convert.ToDouble(Parameter.Value);
        }
    }
}
