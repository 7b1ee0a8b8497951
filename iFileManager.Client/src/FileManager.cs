/*
 * Wraps a remote file service's HTTP API: uploads a file as multipart form data, downloads file
 * content with an optional byte range, and posts JSON requests for file lists, deletion, devices,
 * file-device assignments and device projects. Each public method builds a new HttpClient through
 * PrepareClient, sends one request to a path relative to the base URI, and passes the response to
 * CheckForErrorInHeader before reading the body. With the error flag set, a failed response
 * carrying an "exception" header becomes a FileServiceException. Other failures return null, or
 * ActionStatus.Error for deletion.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using iFileManager.Client.Exceptions;
using iFileManager.Data;

namespace iFileManager.Client
{
    public class FileManager
    {
        /// <summary>
        /// Response header whose values CheckForErrorInHeader turns into the exception message; it
        /// is read only on non-success responses.
        /// </summary>
        private const string HeaderErrorName = "exception";
        private string _baseUri;
        private System.Net.IWebProxy _proxy;
        /// <summary>
        /// Builds a fresh client for every call; the proxy is used only when one was passed in, and
        /// _baseUri must parse as an absolute Uri or this throws before any request is sent.
        /// </summary>
        private HttpClient PrepareClient()
        {
            // This is a process-wide ServicePointManager setting, so it also stops other
            // HttpWebRequest-based code in the process from sending an Expect: 100-continue header
            // before request bodies.
            System.Net.ServicePointManager.Expect100Continue = false;

            var client = new HttpClient(new HttpClientHandler() { Proxy = _proxy, UseProxy = _proxy != null }) { BaseAddress = new Uri(_baseUri) };

            // Accept is reset to JSON so the typed ReadAsAsync calls receive JSON bodies.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>
        /// Public and settable, so it can be changed between calls; CheckForErrorInHeader reads it
        /// on every response.
        /// </summary>
        public bool _throwExceptionOnError{get;set;}

        /// <summary>
        /// Only stores the arguments; a bad base URI surfaces on the first call, when PrepareClient
        /// builds the Uri.
        /// </summary>
        public FileManager(string baseUri, System.Net.IWebProxy proxy=null, bool throwExceptionOnError=true)
        {
            _throwExceptionOnError = throwExceptionOnError;
            _baseUri = baseUri;
            _proxy = proxy;
        }

        /// <summary>
        /// Posts a two-part form: "file" holds the raw bytes with request.Name as the file name,
        /// and "request" holds the request object serialized to JSON. request must be non-null
        /// because its Name is read before anything is sent.
        /// </summary>
        public async Task<StoreFileResponse> SaveNewFileAsync(byte[] data, StoreFileRequest request)
        {
            using (var client = PrepareClient())
            {
                const string requestApi = "api/file/StoreFile";
                // Appended after the JSON type set by PrepareClient, so both media types are
                // accepted.
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("multipart/form-data"));
                
                HttpContent content = new StreamContent(new MemoryStream(data));
                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") {Name = "file", FileName = request.Name};
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

 
                using (var formData = new MultipartFormDataContent())
                {
                    var serializer = new JavaScriptSerializer();
                    // The JSON text of the request object travels as the "request" form field.
                    HttpContent reqContent = new StringContent(serializer.Serialize(request), Encoding.UTF8, "application/x-www-form-urlencoded");
                    formData.Add(content, "file", request.Name);
                    formData.Add(reqContent, "request");
                    
                    var response = await client.PostAsync(requestApi, formData);

                    CheckForErrorInHeader(response);
                    if (response.IsSuccessStatusCode)
                    {
                       return response.Content.ReadAsAsync<StoreFileResponse>().Result;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A from or length of -1 counts as not given. The server receives an HTTP Range header
        /// built from these values; with neither given, the whole file is requested.
        /// </summary>
        public async Task<byte[]> GetFileContentAsync(int fileId,long? from=null, long? length = null)
        {
            if (from.HasValue && from == -1)
            {
                from = null;
            }
            if (length.HasValue && length == -1)
            {
                length = null;
            }

            // RangeHeaderValue takes an inclusive end offset, not a length. For example, from=100
            // and length=50 give 100+50-1=149, so the header is bytes=100-149, which is 50 bytes.
            // With from set and length null, the sum stays null and the range is open-ended
            // (bytes=100-).
            if (from.HasValue)
            {
                length = length + from - 1;
            }
                
            using (var _httpServiceClient = PrepareClient())
            {
                // With only length set, from stays null and the header becomes a suffix range
                // (bytes=-50 for length=50), which asks for the last 50 bytes of the file.
                if (from.HasValue || length.HasValue)
                {
                    _httpServiceClient.DefaultRequestHeaders.Range = new RangeHeaderValue(from, length);
                }
                using (var response = await _httpServiceClient.GetAsync(string.Format("api/file/get/{0}", fileId)))
                {
                    CheckForErrorInHeader(response);
                    if (response.IsSuccessStatusCode)
                    {
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            // The buffer is sized from the stream's reported Length, cast to int,
                            // and filled by a single Read call.
                            var size = (int)stream.Length;
                            var fileBytes = new byte[size];
                            stream.Read(fileBytes, 0, size);
                            return fileBytes;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sends the request as JSON. Returns null when the call fails and no exception is thrown.
        /// </summary>
        public async Task<GetFileInfosResponse> GetFileListAsync(GetFileInfosRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/file/getfilelist", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<GetFileInfosResponse>().Result;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other methods, a failure that does not throw yields ActionStatus.Error
        /// instead of null.
        /// </summary>
        public async Task<ActionStatus> DeleteFileAsync(DeleteFileRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/file/deletefile", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<ActionStatus>().Result;
                }
            }
            return ActionStatus.Error;
        }

        /// <summary>
        /// Same POST-JSON, check-header, typed-read pattern as GetFileListAsync, against the device
        /// API.
        /// </summary>
        public async Task<ManageDevicesResponse> CreateOrUpdateDevices(ManageDevicesRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/device/createorupdatedevices", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<ManageDevicesResponse>().Result;
                }
            }
            return null;
        }

        public async Task<GetDevicesResponse> GetDevices(GetDevicesRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/device/getdevices", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<GetDevicesResponse>().Result;
                }
            }
            return null;
        }

        public async Task<ManageFileDeviceLinkResponse> ManageFileDeviceLink(ManageFileDeviceLinkRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/assignment/filedevicelink", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<ManageFileDeviceLinkResponse>().Result;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the request as JSON to the assignment endpoint and reads the typed response;
        /// returns null when the call fails and no exception is thrown.
        /// </summary>
        public async Task<GetAssignmentsResponse> GetAssignments(GetAssignmentsRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/assignment/getassignments", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<GetAssignmentsResponse>().Result;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the response body as raw text instead of deserializing it into a type.
        /// </summary>
        public async Task<string> SelectedProjectOnDevice(SelectProjectOnDeviceRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/project/SelectProjectOnDevice", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
            return null;
        }

        public async Task<GetDeviceProjectsResponse> GetDeviceProjects(GetDeviceProjectsRequest request)
        {
            using (var _httpServiceClient = PrepareClient())
            {
                var response = await _httpServiceClient.PostAsJsonAsync("api/project/GetDeviceProjects", request);

                CheckForErrorInHeader(response);
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<GetDeviceProjectsResponse>().Result;
                }
            }
            return null;
        }


        /// <summary>
        /// Does nothing when the flag is off or the status is a success. A failed response without
        /// the header, or with the header but no values, also passes silently, and the caller then
        /// returns its failure value.
        /// </summary>
        private void CheckForErrorInHeader(HttpResponseMessage response)
        {
            if (_throwExceptionOnError)
            {
                if (!response.IsSuccessStatusCode)
                {
                    if (response.Headers.Contains(HeaderErrorName))
                    {
                        var headerErrorValue =
                            response.Headers.FirstOrDefault(e => e.Key.Equals(HeaderErrorName));
                        var headerValues = headerErrorValue.Value.ToArray();
                        if (headerValues.Length != 0)
                        {
                            // All values of the header are joined with CRLF; for example, the
                            // values "A" and "B" become "A\r\nB".
                            var message = string.Join("\r\n", headerValues);
                            throw new FileServiceException(message);
                        }
                    }
                }
            }
        }
    }
}
