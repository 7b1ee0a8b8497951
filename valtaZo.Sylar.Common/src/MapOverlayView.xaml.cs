using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Windows.Controls;
using System.ComponentModel;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Interaction logic for MapOverlayView.xaml
    /// </summary>
    public partial class MapOverlayView : UserControl
    {
        #region Variables

        private ObservableObject<IRegion> _observableMapOverlayRegion = null;

        #endregion

        #region Constructor

        public MapOverlayView()
        {
            InitializeComponent();
            _observableMapOverlayRegion = RegionManager.GetObservableRegion(_mapOverlayControl);
            _observableMapOverlayRegion.PropertyChanged += new PropertyChangedEventHandler(ObservableOverlayRegionPropertyChanged);
        }

        #endregion

        #region Events

        /// <summary>
        /// region manager sort comparison
        /// </summary>
        private void ObservableOverlayRegionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _observableMapOverlayRegion.Value.SortComparison = new Comparison<object>(CompareViews);
        }
        
        #endregion Events

        #region Sort Members

        /// <summary>
        /// Will compare x to y and return and integer indicating the relative position of x to y.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static int CompareViews(object x, object y)
        {
            string xStr = String.Empty;
            string yStr = String.Empty;

            // check if the view implements the custom interface
            if (x is IProvideSortHint)
            {
                xStr = (x as IProvideSortHint).SortHint;
            }
            else if (System.Attribute.GetCustomAttribute(x.GetType(), typeof(Microsoft.Practices.Prism.Regions.ViewSortHintAttribute)) != null)
            {
                xStr = (System.Attribute.GetCustomAttribute(x.GetType(), typeof(Microsoft.Practices.Prism.Regions.ViewSortHintAttribute)) as Microsoft.Practices.Prism.Regions.ViewSortHintAttribute).Hint;
            }

            // check if the view implements the custom interface
            if (y is IProvideSortHint)
            {
                yStr = (y as IProvideSortHint).SortHint;
            }
            else if (System.Attribute.GetCustomAttribute(y.GetType(), typeof(Microsoft.Practices.Prism.Regions.ViewSortHintAttribute)) != null)
            {
                yStr = (System.Attribute.GetCustomAttribute(y.GetType(), typeof(Microsoft.Practices.Prism.Regions.ViewSortHintAttribute)) as Microsoft.Practices.Prism.Regions.ViewSortHintAttribute).Hint;
            }

            return string.Compare(xStr, yStr);
        }

        #endregion
    }
}
