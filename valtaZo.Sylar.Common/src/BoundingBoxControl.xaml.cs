/*
 * A WPF user control exposing one BoundingBox dependency property, so XAML can bind a box to it;
 * its visual content comes from companion markup.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common 
{
	public partial class BoundingBoxControl : UserControl
	{
        #region Dependency Properties
        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs;
        /// bindings call SetValue directly, so the wrapper below should stay a plain pass-through.
        /// </summary>
        public static readonly DependencyProperty BoundingBoxProperty = DependencyProperty.Register("BoundingBox", typeof (BoundingBox), typeof (BoundingBoxControl));
        public BoundingBox BoundingBox
        {
            get { return (BoundingBox)GetValue(BoundingBoxProperty); }
            set { SetValue(BoundingBoxProperty, value); }
        }
        #endregion

        #region Constructor
        public BoundingBoxControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
