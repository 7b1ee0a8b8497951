/*
 * Abstraction of the modal preferences window: owner and dialog display.
 */
using System.Windows;

namespace valtaZo.Sylar.Views
{
    public interface IPreferencesWindow
    {
        Window Owner { get; set; }

        bool? ShowDialog();
    }
}
