/*
 * Sets up the data editor window: it routes the activate command to a shared handler and loads the
 * dark or light skin dictionary chosen by the saved setting. A click on the mode switch swaps the
 * skin dictionary and flips the setting. It then publishes the new skin on the event aggregator
 * and reports an informational issue naming the scheme.
 */
using System;
using System.Windows;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class DataEditorWindow
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;
        private readonly IRegionManager _regionManager;

        public DataEditorWindow(IRegionManager regionManager, IEventAggregator eventAggregator, ServerRoot serverRoot)
        {
            InitializeComponent();

            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _serverRoot = serverRoot;
            RegionManager.SetRegionManager(this, regionManager);

            // Any ActivateCommand executed inside this window is passed to Commands.OnActivate
            // with its source and parameter.
            var commandBinding = new CommandBinding(Sylar.Infrastructure.Commands.ActivateCommand);
            commandBinding.Executed += bt_Executed;
            CommandBindings.Add(commandBinding);

            // Picks the initial skin from the persisted flag, so the window opens in the scheme
            // last chosen.
            if (Settings.Default.IsDataEditorInDarkMode)
            {
                var url = "/valtaZo.Sylar.Modules.PAMS.Server;component/Resources/DarkSkinResourceDictionary.xaml";
                var resourceDictionary = new ResourceDictionary { Source = new Uri(url, UriKind.RelativeOrAbsolute) };
                Resources.MergedDictionaries.Add(resourceDictionary);
            }
            else
            {
                var url = "/valtaZo.Sylar.Modules.PAMS.Server;component/Resources/LightSkinResourceDictionary.xaml";
                var resourceDictionary = new ResourceDictionary { Source = new Uri(url, UriKind.RelativeOrAbsolute) };
                Resources.MergedDictionaries.Add(resourceDictionary);
            }

        }

        private void bt_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Sylar.Infrastructure.Commands.OnActivate(e.Source, null, e.Parameter);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            RegionManager.SetRegionManager(this, null);
            RegionManager.UpdateRegions();
        }

        private void ModeSwitch_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The branch chooses the skin opposite to the current flag, because the flag is only
            // flipped after the swap.
            if (Settings.Default.IsDataEditorInDarkMode)
            {
                var url = "/valtaZo.Sylar.Modules.PAMS.Server;component/Resources/LightSkinResourceDictionary.xaml";
                var resourceDictionary = new ResourceDictionary { Source = new Uri(url, UriKind.RelativeOrAbsolute) };

                // Clearing removes every merged dictionary, not just the previous skin, so the
                // skin must be the only merged dictionary this window relies on.
                Resources.MergedDictionaries.Clear();
                Resources.MergedDictionaries.Add(resourceDictionary);
            }
            else
            {
                var url = "/valtaZo.Sylar.Modules.PAMS.Server;component/Resources/DarkSkinResourceDictionary.xaml";
                var resourceDictionary = new ResourceDictionary { Source = new Uri(url, UriKind.RelativeOrAbsolute) };

                Resources.MergedDictionaries.Clear();
                Resources.MergedDictionaries.Add(resourceDictionary);
            }

            // The flip happens after the swap and before publishing, so both events below report
            // the scheme now shown.
            Settings.Default.IsDataEditorInDarkMode = !Settings.Default.IsDataEditorInDarkMode;

            _eventAggregator.GetEvent<DataEditorSkinChangedEvent>().Publish(new SkinChangedEventArgs { SkinType = Settings.Default.IsDataEditorInDarkMode ? SkinType.Dark : SkinType.Light });
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Data Editor color scheme changed.", "iControl", IssueLevel.Information, "Color Scheme : " + (Settings.Default.IsDataEditorInDarkMode ? "Dark" : "Light")));
        }
    }
}
