/*
 * Heading control for a lighting plant unit, whose model is injected by Unity through the
 * Dependency-marked Model property and kept as the DataContext. Loading passes the region's
 * observable context to the model's ViewLoaded, and unloading calls ViewUnloaded, so the model
 * tracks the control's time on screen. Model must be set before loading, since both handlers call
 * through it.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
    /// <summary>
    /// Interaction logic for LightingPlantUnitHeadingView.xaml
    /// </summary>
    partial class LightingPlantUnitHeadingView : UserControl
    {
        //
        // Constructor(s)
        //
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LightingPlantUnitHeadingView" /> class.
        /// </summary>
        public LightingPlantUnitHeadingView()
        {
            InitializeComponent();
            Loaded += LightingPlantUnitHeadingView_Loaded;
            Unloaded += LightingPlantUnitHeadingView_Unloaded;
        }

        //
        // Methods
        //
        
        private void LightingPlantUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var observableContext = RegionContext.GetObservableContext(this);
            ((UnitContextViewModel) Model).ViewLoaded(observableContext);
        }

        private void LightingPlantUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((UnitContextViewModel) Model).ViewUnloaded();
        }

        //
        // Properties
        //
        
        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        [Dependency]
        public LightingPlantUnitContextViewModel Model
        {
            // Model is only the DataContext seen as LightingPlantUnitContextViewModel; a
            // DataContext of any other type reads as null.
            get => DataContext as LightingPlantUnitContextViewModel;
            set => DataContext = value;
        }
    }
}
