/*
 * Builds ticker view models from collections of entities, and the ServerRoot is kept for derived
 * classes. Each SetTicker call appends one new ticker with a copy of the entities given.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public class TickerViewModelBase<T> : NotificationObject where T : EntityBase
    {
        protected readonly ServerRoot _serverRoot;
        private ObservableCollection<TickerViewModel> _tickers = new ObservableCollection<TickerViewModel>();

        public TickerViewModelBase(ServerRoot serverRoot)
        {
            _serverRoot = serverRoot;
        }

        /// <summary>
        /// The entities are copied one by one into a new ticker, so later changes to the source
        /// collection do not reach it. Each call adds a ticker, and none is replaced.
        /// </summary>
        public virtual void SetTicker(ObservableCollection<T> entities)
        {
            TickerViewModel newTicker = new TickerViewModel();
            foreach (var entity in entities)
            {
                newTicker.ActiveEntities.Add(entity);
            }
            Tickers.Add(newTicker);
        }

        public ObservableCollection<TickerViewModel> Tickers
        {
            get { return _tickers; }
            set { _tickers = value; }
        }
    }
}
