using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Contract for a list editor's presentation model tied to view load and unload, exposing its
    /// items through an ICollectionView.
    /// </summary>
    internal interface IListEditorPresentationModel
    {
        void ViewLoaded(Window window);
        void ViewUnloaded();

        ICollectionView CollectionView { get; }
    }
    
}
