/*
 * Abstract base for per-device dashboard cell view models that hold the device, the ServerRoot and
 * the owning row model. Subclasses implement BindDevice and may override UnbindDevice and
 * IsUptoDate. UpToDate exposes that freshness check to bindings.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public abstract class DataCellViewModelBase : NotificationObject
    { 
        protected readonly ServerRoot _serverRoot;
        protected Device _device;
        protected Views.Dashboards.DashboardEntityViewModel _rowModel;

        public abstract void BindDevice();

        public DataCellViewModelBase( Device device, ServerRoot serverRoot)
        {
            _serverRoot = serverRoot;
            _device = device;
        }

        public void SetRowModel(Views.Dashboards.DashboardEntityViewModel rowModel)
        {
            _rowModel = rowModel;
        }

        public virtual void UnbindDevice()
        {}

        /// <summary>
        /// Returns true unless overridden, so cells without a freshness rule always count as
        /// current.
        /// </summary>
        protected virtual bool IsUptoDate()
        {
            return true;
        }

        public bool UpToDate
        {
            get
            {
                return IsUptoDate();
            }
        }
        public Views.Dashboards.DashboardEntityViewModel RowModel
        {
            get { return _rowModel; }
            set { _rowModel = value; }
        }
    }
}
