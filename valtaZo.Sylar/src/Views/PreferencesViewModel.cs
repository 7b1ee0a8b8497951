/*
 * Holds the preferences window passed in, exposed through View.
 */
namespace valtaZo.Sylar.Views
{
    internal class PreferencesViewModel
    {
        public PreferencesViewModel(IPreferencesWindow view)
        {
            View = view;
        }

        public IPreferencesWindow View { get; }
    }
}
