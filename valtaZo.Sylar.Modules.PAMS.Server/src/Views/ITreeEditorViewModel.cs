/*
 * Contract for a tree editor's view model covering view lifetime, drag-and-drop, item activation
 * and selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal interface ITreeEditorViewModel
	{
		void ViewLoaded(Window window);
		void ViewUnloaded();

		/// <summary>
		/// Checked before Drop so a payload is dropped only on an accepted target.
		/// </summary>
		bool CanDrop(Object payload, Object target);
		void Drop(Object payload, Object target);

		void OnItemActivated(Object item);

		object SelectedItem{ get; set; }
	}

}
