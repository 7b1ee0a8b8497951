/*
 * Prism module that, when initialized, registers the DXF layer view and presenter types in the
 * Unity container so they can be resolved elsewhere.
 */
using valtaZo.Sylar.Modules.Dxf.Views;
using valtaZo.Sylar.SiteMap.Infrastructure;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.Dxf
{
    [Module(ModuleName = "valtaZo.Sylar.Modules.Dxf")]
    public class DxfModule : IModule
    {
        private readonly IUnityContainer container;
        private readonly IRegionManager regionManager;

        public DxfModule(IUnityContainer container, IRegionManager regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            RegisterViewsAndServices();
        }

        protected void RegisterViewsAndServices()
        {
            container.RegisterType<IDxfLayerView, DxfLayerView>();
            // Named registration: resolving ILayerPresenter with the name "content-dxf-file"
            // yields a DxfLayerPresenter.
            container.RegisterType<ILayerPresenter, DxfLayerPresenter>("content-dxf-file");
        }
    }
}
