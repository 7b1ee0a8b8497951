// Stand-in for the machine-guidance file server (iFileManager REST API), which can't be had here. It listens on
// http://127.0.0.1:<port>/ (port from the command line, default 2003) and serves the api/... paths that
// iFileManager.Client.FileManager calls, keeping the files, devices and file-device links it was sent in memory.
// Errors answer a non-2xx status with an "exception: <message>" header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using iFileManager.Data;
using Newtonsoft.Json;

namespace Stubs.FileServer
{
    public class FileServerStub
    {
        private class StoredFile { public FileInformation Info; public byte[] Data; public bool Deleted; }

        private class StubError : Exception
        {
            public readonly int Code;
            public StubError(int code, string message) : base(message) { Code = code; }
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly Dictionary<int, StoredFile> _files = new Dictionary<int, StoredFile>();
        private readonly Dictionary<int, DeviceDetails> _devices = new Dictionary<int, DeviceDetails>();
        private readonly List<FileDeviceLink> _links = new List<FileDeviceLink>();
        private int _nextFileId = 1, _nextDeviceId = 1;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 2003;
            Start(port);
            Console.WriteLine($"File server stand-in listening on http://127.0.0.1:{port}/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        public static FileServerStub Start(int port)
        {
            var server = new FileServerStub();
            server._listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            server._listener.Start();
            new Thread(server.Listen) { IsBackground = true }.Start();
            return server;
        }

        public void Stop() => _listener.Close();

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                object reply;
                lock (_lock)
                    reply = Route(context.Request, body.ToArray(), response);
                var bytes = reply as byte[];
                if (bytes == null)
                {
                    bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    response.ContentType = "application/json; charset=utf-8";
                }
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                response.StatusCode = (ex as StubError)?.Code ?? 500;
                response.AddHeader("exception", ex.Message.Replace('\r', ' ').Replace('\n', ' '));
            }
            response.Close();
        }

        private object Route(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
            if (request.HttpMethod == "GET" && path.StartsWith("api/file/get/"))
                return GetFile(int.Parse(path.Substring(13)), request.Headers["Range"], response);
            switch (path)
            {
                case "api/file/storefile": return StoreFile(request.ContentType, body);
                case "api/file/getfilelist": return GetFileList(Read<GetFileInfosRequest>(body));
                case "api/file/deletefile": return DeleteFile(Read<DeleteFileRequest>(body));
                case "api/device/createorupdatedevices": return ManageDevices(Read<ManageDevicesRequest>(body));
                case "api/device/getdevices": return GetDevices(Read<GetDevicesRequest>(body));
                case "api/assignment/filedevicelink": return ManageLinks(Read<ManageFileDeviceLinkRequest>(body));
                case "api/assignment/getassignments": return GetAssignments(Read<GetAssignmentsRequest>(body));
            }
            throw new StubError(404, "No such path: " + path);
        }

        private static T Read<T>(byte[] json) where T : class =>
            JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(json)) ?? throw new StubError(400, "Empty request");

        private StoredFile Find(int id) =>
            _files.TryGetValue(id, out var file) && !file.Deleted ? file : throw new StubError(404, $"File {id} not found");

        private static bool Is(Status status, bool active) => status == Status.Any || (status == Status.Active) == active;

        private static bool Like(string value, string pattern) => string.IsNullOrEmpty(pattern) ||
            Regex.IsMatch(value ?? "", "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace("%", ".*") + "$", RegexOptions.IgnoreCase);

        private static bool InRange(DateTime? value, DateTime? from, DateTime? to) => (from == null || value >= from) && (to == null || value <= to);

        private static IEnumerable<T> Page<T>(List<T> items, int? size, int? number) =>
            size > 0 ? items.Skip(Math.Max(0, (number ?? 1) - 1) * size.Value).Take(size.Value) : items;

        private StoreFileResponse StoreFile(string contentType, byte[] body)
        {
            byte[] data = null;
            StoreFileRequest request = null;
            var delimiter = Encoding.ASCII.GetBytes("\r\n--" + Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value);
            body = new byte[] { 13, 10 }.Concat(body).ToArray();
            for (int at = IndexOf(body, delimiter, 0), next; at >= 0 && body[at + delimiter.Length] != '-'; at = next)
            {
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), at + delimiter.Length);
                next = IndexOf(body, delimiter, headersEnd);
                if (headersEnd < 0 || next < 0)
                    break;
                string headers = Encoding.UTF8.GetString(body, at, headersEnd - at);
                var content = body.Skip(headersEnd + 4).Take(next - headersEnd - 4).ToArray();
                string name = Regex.Match(headers, "\\bname=\"?([^\";\r\n]+)").Groups[1].Value;
                if (name == "file")
                    data = content;
                else if (name == "request")
                    request = Read<StoreFileRequest>(content);
            }
            if (data == null || request == null)
                throw new StubError(400, "StoreFile needs the parts file and request");

            var now = DateTime.UtcNow;
            var info = new FileInformation
            {
                Id = _nextFileId++, Name = request.Name, ProjectName = request.ProjectName, ContentType = request.ContentType,
                Description = request.Description, Size = request.Size, FileModifiedDate = request.FileModifiedDate,
                CreatedDate = request.CreatedDate ?? now, CreatedBy = request.CreatedBy, ChangedDate = now,
                ChangedBy = request.CreatedBy, Properties = request.Properties, IsEnabled = true
            };
            _files[info.Id] = new StoredFile { Info = info, Data = data };
            return new StoreFileResponse { FileId = info.Id, Status = ActionStatus.Success, Message = "File stored" };
        }

        private static int IndexOf(byte[] data, byte[] value, int start)
        {
            for (int i = Math.Max(0, start); i <= data.Length - value.Length; i++)
            {
                int j = 0;
                while (j < value.Length && data[i + j] == value[j])
                    j++;
                if (j == value.Length)
                    return i;
            }
            return -1;
        }

        private byte[] GetFile(int id, string range, HttpListenerResponse response)
        {
            var data = Find(id).Data;
            var match = Regex.Match(range ?? "", @"bytes=(\d*)-(\d*)");
            if (!match.Success)
                return data;
            long length = data.Length, from, to = length - 1;
            if (match.Groups[1].Value == "")
                from = Math.Max(0, length - long.Parse(match.Groups[2].Value));
            else
            {
                from = long.Parse(match.Groups[1].Value);
                if (match.Groups[2].Value != "")
                    to = Math.Min(to, long.Parse(match.Groups[2].Value));
            }
            if (from > to)
                throw new StubError(416, $"Range {range} not satisfiable for {length} bytes");
            response.StatusCode = 206;
            response.AddHeader("Content-Range", $"bytes {from}-{to}/{length}");
            return data.Skip((int)from).Take((int)(to - from + 1)).ToArray();
        }

        private GetFileInfosResponse GetFileList(GetFileInfosRequest request)
        {
            var files = _files.Values.Where(f => Is(request.Status, !f.Deleted) && Like(f.Info.Name, request.FileFilterExpression) &&
                    Like(f.Info.ProjectName, request.ProjectFilterExpression) && Like(f.Info.ContentType, request.ContentTypeFilterExpression) &&
                    InRange(f.Info.CreatedDate, request.CreatedFromTime, request.CreatedToTime))
                .Select(f => f.Info).ToList();
            foreach (var file in files)
                file.AssignedDevices = _links.Where(l => l.FileId == file.Id)
                    .Select(l => new IdNamePair { Id = l.DeviceId, Name = _devices[l.DeviceId].Name }).ToList();
            var reply = new GetFileInfosResponse { TotalRecordsNumber = files.Count };
            reply.RequestedFiles.AddRange(Page(files, request.PageSize, request.PageNo));
            return reply;
        }

        private ActionStatus DeleteFile(DeleteFileRequest request)
        {
            var file = Find(request.Id);
            file.Deleted = true;
            file.Info.ChangedBy = request.DeletedBy;
            file.Info.ChangedDate = DateTime.UtcNow;
            return ActionStatus.Success;
        }

        private ManageDevicesResponse ManageDevices(ManageDevicesRequest request)
        {
            var reply = new ManageDevicesResponse { Status = ActionStatus.Success };
            foreach (var device in request.Devices)
            {
                var now = DateTime.UtcNow;
                int id = device.Id ?? _nextDeviceId;
                if (!_devices.TryGetValue(id, out var stored))
                {
                    _devices[id] = stored = new DeviceDetails { Id = id, IsEnabled = true, CreatedDate = device.CreatedDate ?? now, CreatedBy = device.CreatedBy };
                    _nextDeviceId = Math.Max(_nextDeviceId, id + 1);
                }
                stored.Name = device.Name ?? stored.Name;
                stored.Description = device.Description ?? stored.Description;
                stored.IsEnabled = device.IsEnabled ?? stored.IsEnabled;
                stored.DeviceType = device.DeviceType;
                stored.ChangedDate = device.ChangedDate ?? now;
                stored.ChangedBy = device.ChangedBy ?? device.CreatedBy;
                reply.Devices.Add(new Device
                {
                    Id = id, Name = stored.Name, Description = stored.Description, IsEnabled = stored.IsEnabled, DeviceType = stored.DeviceType,
                    CreatedDate = stored.CreatedDate, CreatedBy = stored.CreatedBy, ChangedDate = stored.ChangedDate, ChangedBy = stored.ChangedBy
                });
            }
            return reply;
        }

        private GetDevicesResponse GetDevices(GetDevicesRequest request)
        {
            var devices = _devices.Values.Where(d => Is(request.Status, d.IsEnabled != false) && Like(d.Name, request.NameFilterExpression) &&
                    Like(d.Description, request.DescriptionFilterExpression) && InRange(d.LastVisible, request.LastVisibleFrom, request.LastVisibleTo) &&
                    InRange(d.CreatedDate, request.CreatedFromTime, request.CreatedToTime)).ToList();
            foreach (var device in devices)
                device.AssignedFiles = _links.Where(l => l.DeviceId == device.Id && !_files[l.FileId].Deleted)
                    .Select(l => new IdNamePair { Id = l.FileId, Name = _files[l.FileId].Info.Name }).ToList();
            var reply = new GetDevicesResponse { TotalRecordsNumber = devices.Count };
            reply.Devices.AddRange(Page(devices, request.PageSize, request.PageNo));
            return reply;
        }

        private ManageFileDeviceLinkResponse ManageLinks(ManageFileDeviceLinkRequest request)
        {
            var missing = request.Links.FirstOrDefault(l => !_devices.ContainsKey(l.DeviceId) || !_files.TryGetValue(l.FileId, out var f) || f.Deleted);
            if (missing != null)
                return new ManageFileDeviceLinkResponse { Status = ActionStatus.Error, Message = $"No file {missing.FileId} or device {missing.DeviceId}" };
            foreach (var link in request.Links)
            {
                var existing = _links.FirstOrDefault(l => l.FileId == link.FileId && l.DeviceId == link.DeviceId);
                if (link.DeleteLink)
                    _links.Remove(existing);
                else if (existing != null)
                    existing.ChangedDate = DateTime.UtcNow;
                else
                {
                    link.CreatedDate = link.ChangedDate = DateTime.UtcNow;
                    _links.Add(link);
                }
            }
            return new ManageFileDeviceLinkResponse { Status = ActionStatus.Success, Message = $"{request.Links.Count} link(s) updated" };
        }

        private GetAssignmentsResponse GetAssignments(GetAssignmentsRequest request)
        {
            var assignments = _links.Select(l => new { Link = l, File = _files[l.FileId], Device = _devices[l.DeviceId] })
                .Where(a => (request.ForFileId == null || a.Link.FileId == request.ForFileId) && (request.ForDeviceId == null || a.Link.DeviceId == request.ForDeviceId) &&
                    Is(request.FileStatus, !a.File.Deleted) && Is(request.DeviceStatus, a.Device.IsEnabled != false) &&
                    InRange(a.Link.CreatedDate, request.CreatedFromTime, request.CreatedToTime))
                .Select(a => new Assignment
                {
                    FileId = a.Link.FileId, FileName = a.File.Info.Name, FileIsEnabled = !a.File.Deleted,
                    DeviceId = a.Link.DeviceId, DeviceName = a.Device.Name, DeviceIsEnabled = a.Device.IsEnabled != false,
                    AssignmentCreatedBy = a.Link.CreatedBy, AssignmentCreatedDate = a.Link.CreatedDate.Value, AssignmentChangedDate = a.Link.ChangedDate.Value
                }).ToList();
            var reply = new GetAssignmentsResponse { TotalRecordsNumber = assignments.Count };
            reply.Assignments.AddRange(Page(assignments, request.PageSize, request.PageNo));
            return reply;
        }
    }
}
