namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  #region Namespaces
  using System.Windows.Controls;

  using Microsoft.Practices.Prism;
  using Microsoft.Practices.Prism.Regions;
  using Microsoft.Practices.Unity;
  #endregion // Namespaces

  /// <summary>
  /// Represents a card displaying the count of loads for the the selected device.
  /// </summary>
  public partial class LoadCountCard : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the LoadCountCard
    /// </summary>
    public LoadCountCard()
    {
      InitializeComponent();

      Loaded += this.LoadCountCard_Loaded;
      Unloaded += this.LoadCountCard_Unloaded;
    }

    #region Control Model
    /// <summary>
    /// Gets or sets the card's view model
    /// </summary>
    [Dependency]
    public LoadCountCardViewModel Model
    {
      // Get the card's view model
      get
      {
        return this.DataContext as LoadCountCardViewModel;
      }

      // Set the card's view model
      set
      {
        this.DataContext = value;
      }
    }
    #endregion // Control Model

    #region Event Handlers
    /// <summary>
    /// Called whenever the control is loaded
    /// </summary>
    /// <param name="sender">Event argument's sender</param>
    /// <param name="e">The event arguments</param>
    private void LoadCountCard_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
      ObservableObject<object> context = RegionContext.GetObservableContext(this);
      this.Model.ViewLoaded(context);
    }

    /// <summary>
    /// Called whenever the control is unloaded
    /// </summary>
    /// <param name="sender">Event argument's sender</param>
    /// <param name="e">The event arguments</param>
    private void LoadCountCard_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      this.Model.ViewUnloaded();
    }
    #endregion // Event Handlers
  }
}
