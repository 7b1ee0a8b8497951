/*
 * Keeps the model's web proxy in step with the UseSystemWebProxy setting. Start applies it once,
 * then re-applies it on every settings change. With the setting on, the system proxy is used with
 * the default credentials; otherwise the proxy is null.
 */
using System.ComponentModel;
using System.Net;
using static valtaZo.Sylar.Modules.MachineGuidance.Properties.Settings;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  internal class FileServerConnectionStringController
  {
    // Methods
    public FileServerConnectionStringController(Model model)
    {
      _model = model;
    }

    private void RegisterEventHandlers()
    {
      Default.PropertyChanged += Default_PropertyChanged;
    }

    private void UpdateProxy()
    {
      if (Default.UseSystemWebProxy)
      {
        _model.Proxy = WebRequest.GetSystemWebProxy();
        _model.Proxy.Credentials = CredentialCache.DefaultCredentials;
      }
      else
      {
        _model.Proxy = null;
      }
    }

    // Events handler
    private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // A change to any settings property triggers a refresh, not only a change to the proxy flag.
      UpdateProxy();
    }

    public void Start()
    {
      RegisterEventHandlers();
      UpdateProxy();
    }
    // Fields
    private readonly Model _model;
  }
}
