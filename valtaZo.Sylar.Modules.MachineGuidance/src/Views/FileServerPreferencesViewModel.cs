using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.MachineGuidance.Properties;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Machine guidance preferences: the tool enabled, and the system web proxy used for the file server; cancel restores them.
    /// </summary>
    internal class FileServerPreferencesViewModel : PreferencesViewModelBase
    {
        private readonly bool _oldIsMachineGuidanceEnabled = Settings.Default.IsMachineGuidanceEnabled;
        private readonly bool _oldUseSystemWebProxy = Settings.Default.UseSystemWebProxy;

        public FileServerPreferencesViewModel() : base("Machine Guidance")
        {
        }

        public Settings Settings => Settings.Default;

        protected override void ExecuteCancel()
        {
            base.ExecuteCancel();
            Settings.Default.IsMachineGuidanceEnabled = _oldIsMachineGuidanceEnabled;
            Settings.Default.UseSystemWebProxy = _oldUseSystemWebProxy;
        }
    }
}
