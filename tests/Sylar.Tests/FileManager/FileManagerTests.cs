/*
 * Tests for the iFileManager client against a FileServerStub that each test instance starts on a
 * free local port. They store, list, read by byte range and delete a file, and create a device,
 * then link a file to it and unlink it. They also check that the machine guidance client reads
 * devices from a newly set server address, and how a server error is reported. Dispose stops the
 * server after every test.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using iFileManager.Client;
using iFileManager.Client.Exceptions;
using iFileManager.Data;
using Microsoft.Practices.Prism.Events;
using Stubs.FileServer;
using valtaZo.Sylar.Modules.MachineGuidance;
using Device = iFileManager.Data.Device;
using Root = valtaZo.Sylar.Infrastructure.Root;
using Site = valtaZo.Sylar.Infrastructure.Site;
using Status = iFileManager.Data.Status;
using Xunit;
using static Sylar.Tests.PamsServer.PamsTestSupport;

namespace Sylar.Tests.FileManagement
{
    public class FileManagerTests : IDisposable
    {
        private readonly FileServerStub _server;
        private readonly string _url;

        public FileManagerTests()
        {
            int port = FreePort();
            _server = FileServerStub.Start(port);
            _url = $"http://127.0.0.1:{port}";
        }

        public void Dispose() => _server.Stop();

        [Fact]
        public async Task StoredFileIsListedReadByRangeAndDeleted()
        {
            var files = new FileManager(_url);
            // Each byte equals its index, so a range read returns the numbers starting at its
            // offset.
            var data = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            // Size 400 differs from the 100 bytes sent, and the listing reports 400, so the listed
            // size comes from the request rather than the content.
            var request = new StoreFileRequest { Name = "road.tp3.gz", ContentType = "application/vnd.valtazo.guidance.tp3", Size = 400, CreatedBy = "tester",
                FileModifiedDate = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
            request.Properties.Add(new Property("Surfaces", "2"));

            var stored = await files.SaveNewFileAsync(data, request);
            Assert.Equal(ActionStatus.Success, stored.Status);

            var info = Assert.Single((await files.GetFileListAsync(new GetFileInfosRequest { Status = Status.Active, ContentTypeFilterExpression = request.ContentType })).RequestedFiles);
            Assert.Equal((stored.FileId, "road.tp3.gz", 400L, request.FileModifiedDate), (info.Id, info.Name, info.Size, info.FileModifiedDate));
            Assert.Equal("2", info.Properties.Single(p => p.Key == "Surfaces").Value);

            Assert.Equal(data, await files.GetFileContentAsync(stored.FileId));
            // Offset 0 with count 3 gives 0, 1, 2; offset 10 with count 3 gives 10, 11, 12.
            Assert.Equal(new byte[] { 0, 1, 2 }, await files.GetFileContentAsync(stored.FileId, 0, 3));
            Assert.Equal(new byte[] { 10, 11, 12 }, await files.GetFileContentAsync(stored.FileId, 10, 3));

            Assert.Equal(ActionStatus.Success, await files.DeleteFileAsync(new DeleteFileRequest { Id = stored.FileId, DeletedBy = "tester" }));
            // With no content type filter, an empty active list shows the deleted file is gone and
            // no other file is left.
            Assert.Empty((await files.GetFileListAsync(new GetFileInfosRequest { Status = Status.Active })).RequestedFiles);
        }

        [Fact]
        public async Task DeviceIsAssignedAFileAndUnassigned()
        {
            var files = new FileManager(_url);
            var created = await files.CreateOrUpdateDevices(new ManageDevicesRequest { Devices = { new Device { Name = "EX01", DeviceType = DeviceType.Excavator } } });
            // The server assigns the device id, and it comes back on the created device.
            int deviceId = created.Devices.Single().Id.Value;
            var device = Assert.Single((await files.GetDevices(new GetDevicesRequest { Status = Status.Active })).Devices);
            Assert.Equal((deviceId, "EX01", DeviceType.Excavator), (device.Id.Value, device.Name, device.DeviceType));
            int fileId = (await files.SaveNewFileAsync(new byte[] { 1 }, new StoreFileRequest { Name = "pad.tp3.gz" })).FileId;
            var assignments = new GetAssignmentsRequest { FileStatus = Status.Active, DeviceStatus = Status.Active };

            var linked = await files.ManageFileDeviceLink(new ManageFileDeviceLinkRequest { Links = { new FileDeviceLink(fileId, deviceId) } });
            Assert.Equal(ActionStatus.Success, linked.Status);
            var assignment = Assert.Single((await files.GetAssignments(assignments)).Assignments);
            // The assignment read back joins the file and device names to the linked ids.
            Assert.Equal((fileId, "pad.tp3.gz", deviceId, "EX01"), (assignment.FileId, assignment.FileName, assignment.DeviceId, assignment.DeviceName));

            // The same link with DeleteLink set removes it.
            await files.ManageFileDeviceLink(new ManageFileDeviceLinkRequest { Links = { new FileDeviceLink(fileId, deviceId) { DeleteLink = true } } });
            Assert.Empty((await files.GetAssignments(assignments)).Assignments);
        }

        [Fact]
        public async Task MachinesArePolledRightAfterTheServerAddressChanges()
        {
            await new FileManager(_url).CreateOrUpdateDevices(new ManageDevicesRequest { Devices = { new Device { Name = "EX01" } } });
            // Root.Instance is shared by every test in the process, so a site is set only when
            // none is active yet.
            if (Root.Instance.ActiveSite == null) Root.Instance.ActiveSite = new Site { Name = "mg" };
            // Port 1 is not the server's port, so the client starts out pointed at the wrong
            // address.
            var model = new Model { SiteSettings = new FileServerSiteSettings { FileServerUrl = "127.0.0.1", FileServerPort = 1 } };
            var client = new MachineGuidanceClient(Root.Instance, model, new Statuses(), new EventAggregator());

            // Replacing SiteSettings with the real port must be enough for the next
            // GetDevicesAsync to read from the new address.
            model.SiteSettings = new FileServerSiteSettings { FileServerUrl = "127.0.0.1", FileServerPort = new Uri(_url).Port };
            await client.GetDevicesAsync();
            Assert.Equal("EX01", model.Devices.Single().Name);
        }

        [Fact]
        public async Task ServerErrorRaisesFileServiceExceptionOrReturnsNull()
        {
            // File 12345 was never stored; by default the failure throws a FileServiceException
            // whose message names the id.
            var error = await Assert.ThrowsAsync<FileServiceException>(() => new FileManager(_url).GetFileContentAsync(12345));
            Assert.Contains("12345", error.Message);
            // With the third constructor argument false, the same failure returns null instead of
            // throwing.
            Assert.Null(await new FileManager(_url, null, false).GetFileContentAsync(12345));
        }
    }
}
