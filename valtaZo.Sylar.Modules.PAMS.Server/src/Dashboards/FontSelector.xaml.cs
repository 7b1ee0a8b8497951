/*
 * Lets the user pick a dashboard row font size between 10 and 19 and stores it in the application
 * settings. On load it fills the list and selects the saved size, and each selection writes the
 * chosen size back.
 */
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
   /// <summary>
   /// Interaction logic for FontSelector.xaml
   /// </summary>
   public partial class FontSelector : UserControl
   {
      public FontSelector()
      {
         InitializeComponent();
      }

      private void Font_Selected(object sender, RoutedEventArgs e)
      {
         var font = _comboBox.SelectedItem;
         // The items are boxed ints added on load, so the cast unboxes the chosen size.
         Properties.Settings.Default.DashboardRowFontSize = (int)font;
      }

      private void FontSelector_Loaded(object sender, RoutedEventArgs e)
      {
         // The upper bound is exclusive, so the sizes offered are 10 through 19.
         for(var index = 10; index < 20; ++index)
         {
            _comboBox.Items.Add(index);
         }

         var font = Properties.Settings.Default.DashboardRowFontSize;

         _comboBox.SelectedItem = font;
      }
   }
}
