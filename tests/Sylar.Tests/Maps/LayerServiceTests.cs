/*
 * Tests for the site map layer service and the diagnostics view model: listing the layer folders
 * under a maps folder, and activating a layer through the Prism event aggregator.
 */
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.SiteMap;
using valtaZo.Sylar.Modules.SiteMap.Views;
using valtaZo.Sylar.SiteMap.Infrastructure;
using Xunit;

namespace Sylar.Tests.Maps
{
    public class LayerServiceTests
    {
        [Fact]
        public void ListsLayerFoldersByIndex()
        {
            var mapsFolder = MapFiles.NewFolder();
            foreach (var layer in new[] { new { Name = "pit", Index = 2 }, new { Name = "dump", Index = 0 }, new { Name = "roads", Index = 1 } })
            {
                var folder = Path.Combine(mapsFolder, layer.Name);
                Directory.CreateDirectory(folder);
                // The layers are saved out of index order, next to one folder with no saved info.
                new MapLayerInfo { Index = layer.Index, Format = "content-dxf-file" }.SaveWithRetry(folder, 1);
            }
            Directory.CreateDirectory(Path.Combine(mapsFolder, "not-a-layer"));

            var service = new LayerService { MapsFolder = mapsFolder };

            // The list is ordered by Index (dump 0, roads 1, pit 2), the folder without info is
            // left out, and each listed layer carries its Folder.
            Assert.Equal(new[] { "dump", "roads", "pit" }, service.MapLayers.Select(l => Path.GetFileName(l.Folder)));
        }

        [Fact]
        public void DiagnosticsActivatesALayerTheMapCanZoomTo()
        {
            var eventAggregator = new EventAggregator();
            object activated = null;
            // PublisherThread runs the handler synchronously during publish, and the final true
            // keeps the lambda referenced until it fires.
            eventAggregator.GetEvent<ActivateEvent>().Subscribe(e => activated = e.Entity, ThreadOption.PublisherThread, true);
            var box = new BoundingBox(10, 80, 110, 20);

            new SiteMapDiagnosticsViewModel(eventAggregator, null).ActivateMapLayer(new MapLayerInfo { BoundingBox = box });

            var layer = Assert.IsAssignableFrom<IHaveBoundingBox>(activated);
            Assert.True(layer.HasBoundingBox);
            // The activated entity must expose the layer's own box instance, not a copy.
            Assert.Same(box, layer.BoundingBox);
        }
    }
}
