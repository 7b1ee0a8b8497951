/*
 * Context-menu item for a lighting plant unit, whose model is injected by Unity through the
 * Dependency-marked Model property and kept as the DataContext. On Loaded it passes the region's
 * observable context to the model's ViewLoaded, and on Unloaded it calls ViewUnloaded, so the
 * model is told when the item enters and leaves the visual tree. Model must be set before the item
 * loads, since both handlers call through it after casting to UnitContextViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
    /// <summary>
    /// Interaction logic for LightingPlantUnitContextMenuView.xaml
    /// </summary>
    partial class LightingPlantUnitContextMenuView : MenuItem
    {
        //
        // Constructor(s)
        //
        
        /// <summary> 
        /// Initializes a new instance of the <see cref="LightingPlantUnitContextMenuView" /> class.
        /// </summary> 
        public LightingPlantUnitContextMenuView()
        {
            InitializeComponent();
            Loaded += LightingPlantUnitContextMenuView_Loaded;
            Unloaded += LightingPlantUnitContextMenuView_Unloaded;
        }

        //
        // Methods
        //
        
        private void LightingPlantUnitContextMenuView_Loaded(object sender, RoutedEventArgs e)
        {
            var observableContext = RegionContext.GetObservableContext(this);
            ((UnitContextViewModel) Model).ViewLoaded(observableContext);
        }

        private void LightingPlantUnitContextMenuView_Unloaded(object sender, RoutedEventArgs e)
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
            // Model is only the DataContext seen as LightingPlantUnitContextViewModel, so bindings
            // and code share one object; a DataContext of any other type reads as null.
            get => DataContext as LightingPlantUnitContextViewModel;
            set => DataContext = value;
        }
    }
}
