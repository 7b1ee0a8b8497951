#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using DataAccess = valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Unity;

#endregion

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	interface IAddOrEditLoadCyclesDialog
	{
		void Close( Boolean? dialogResult );
		AddOrEditLoadCyclesPresentationModel Model { get; set; }
	}
}
