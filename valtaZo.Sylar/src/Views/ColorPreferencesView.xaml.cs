/*
 * Code-behind for the color preferences XAML view, which takes its view model from Unity and
 * exposes it through the DataContext.
 */
namespace valtaZo.Sylar.Views {
    #region

    using Common.MVVMLab;
    using Microsoft.Practices.Unity;

    #endregion

    /// <summary>
    ///     Interaction logic for ColorPreferencesView.xaml
    /// </summary>
    internal partial class ColorPreferencesView : ViewBase {
        public ColorPreferencesView() {
            InitializeComponent();
        }

        /// <summary>
        /// Unity fills this after construction; the getter yields null whenever DataContext holds
        /// anything other than a ColorPreferencesViewModel.
        /// </summary>
        [Dependency]
        public ColorPreferencesViewModel Model {
            get => DataContext as ColorPreferencesViewModel;
            set => DataContext = value;
        }
    }
}
