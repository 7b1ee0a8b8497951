/*
 * Declares the view contract exposing a settable PamsServerSettingsViewModel for the server
 * settings view.
 */
using System.Windows;
using System.Windows.Controls;

using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism;



namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal interface IPamsServerSettingsView
	{
        PamsServerSettingsViewModel Model { get; set; }
	}
}
