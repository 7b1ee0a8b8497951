namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
  #region Namespaces
  using System.Windows.Controls;

  using Microsoft.Practices.Prism;
  using Microsoft.Practices.Prism.Regions;
  using Microsoft.Practices.Unity;

  #endregion // Namespaces

  /// <summary>
  /// Interaction logic for AveragePassWeightCard.xaml
  /// </summary>
  public partial class AveragePassWeightCard : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the AveragePassWeightCard
    /// </summary>
    public AveragePassWeightCard()
    {
      InitializeComponent();

      Loaded += this.AveragePassWeightCard_Loaded;
      Unloaded += this.AveragePassWeightCard_Unloaded;
    }

    #region Control Model
    /// <summary>
    /// Gets or sets the card's view model
    /// </summary>
    [Dependency]
    public AveragePassWeightCardViewModel Model
    {
      // Get the card's view model
      get
      {
        return this.DataContext as AveragePassWeightCardViewModel;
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
    private void AveragePassWeightCard_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
      ObservableObject<object> context = RegionContext.GetObservableContext(this);
      this.Model.ViewLoaded(context);
    }

    /// <summary>
    /// Called whenever the control is unloaded
    /// </summary>
    /// <param name="sender">Event argument's sender</param>
    /// <param name="e">The event arguments</param>
    private void AveragePassWeightCard_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      this.Model.ViewUnloaded();
    }
    #endregion // Event Handlers
  }
}
