/*
 * Code-behind that passes the view's lifetime and size to the view model, which Unity injects into
 * Model and which doubles as the DataContext. On load, the Prism region context is read and handed
 * over as the map. Unload and size changes are forwarded the same way.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.SiteMap.Views
{
   /// <summary>
   /// Interaction logic for SiteMapView.xaml.
   /// </summary>
   [ViewSortHint("01")]
   partial class SiteMapView : UserControl
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="SiteMapView"/> class.
      /// </summary>
      public SiteMapView()
      {
         InitializeComponent();
         Loaded += new RoutedEventHandler(View_Loaded);
         Unloaded += new RoutedEventHandler(View_Unloaded);
         SizeChanged += new SizeChangedEventHandler(View_SizeChanged);
      }

      /// <summary>
      /// Called when the view has been loaded.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The event data.</param>
      void View_Loaded(object sender, RoutedEventArgs e)
      {
         // The region context is cast with "as", so a context that is not a Map reaches ViewLoaded
         // as null.
         var context = RegionContext.GetObservableContext(this).Value;
         Model.ViewLoaded(context as Map);
      }

      /// <summary>
      /// Called when the view has been unloaded.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The event data.</param>
      void View_Unloaded(object sender, RoutedEventArgs e)
      {
         Model.ViewUnloaded();
      }

      void View_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         Model.SetViewSize(e.NewSize);
      }

      /// <summary>
      /// Gets or sets the model.
      /// </summary>
      [Dependency]
      public SiteMapViewModel Model
      {
         // Model is stored in DataContext. Replacing DataContext elsewhere changes what Model
         // returns, or makes it null.
         get { return DataContext as SiteMapViewModel; }
         set { DataContext = value; }
      }
   }
}
