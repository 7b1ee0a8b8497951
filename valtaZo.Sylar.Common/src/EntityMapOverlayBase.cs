using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Base of the map overlays that draw entities: the context menu and tool tip shown over an entity.
    /// </summary>
    public abstract class EntityMapOverlayBase : UserControl
    {
        public static readonly DependencyProperty EntityContextMenuProperty =
            DependencyProperty.Register(nameof(EntityContextMenu), typeof(ContextMenu), typeof(EntityMapOverlayBase));

        public static readonly DependencyProperty EntityToolTipProperty =
            DependencyProperty.Register(nameof(EntityToolTip), typeof(object), typeof(EntityMapOverlayBase));

        public ContextMenu EntityContextMenu
        {
            get => (ContextMenu)GetValue(EntityContextMenuProperty);
            set => SetValue(EntityContextMenuProperty, value);
        }

        public object EntityToolTip
        {
            get => GetValue(EntityToolTipProperty);
            set => SetValue(EntityToolTipProperty, value);
        }
    }
}
