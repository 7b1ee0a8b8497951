using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Ic
{
	
	/// <summary>
	/// Base class for stored procedures.
	/// Encapsulates common functionality.
	/// </summary>
	internal abstract class ProcedureBase<T> where T : DataEntityBase
	{
		readonly SessionToken _token;
		readonly string _uriString;

		protected int _recordsPerRoundtrip;

		/// <summary>
		/// Creates a new ProcedureBase instance.
		/// </summary>
		protected ProcedureBase(SessionToken token, string procedureName, int recordsPerRoundtrip)
		{
			_token = token;
			_uriString = String.Format("{0}://{1}:{2}{3}/ic/{4}", token.Protocol, token.HostName, token.Port, token.SitePrefix, procedureName);
			_recordsPerRoundtrip = recordsPerRoundtrip;
		}
		
		/// <summary>
		/// Gets a collection of entities based on the criteria specified.
		/// </summary>
		public IEnumerable<T> GetEntities(int? deviceId, DateTime? startDate, DateTime? endDate, long? id, int? count, DateTime? modifiedSince)
		{
			// We make roundtrips to the server if all the rows are not available in one go.
			// As we roundtrip, we continue to fetch more records until we have the amount requested by the caller.
			// If the caller passes no count then there is no limit on how many to fetch.
			int recordsLeft = (count ?? Int32.MaxValue);

			// during each roundtrip, we pass the id of the record AFTER, the last record fetched.
			long? lastId = null;
			if (id != null)
				lastId = id.Value - 1;
			
			while (true)
			{
				// Create request content from parameters.
				int recordsToFetch = Math.Min(recordsLeft, _recordsPerRoundtrip);
				XDocument requestDocument = CreateRequestContent(deviceId, startDate, endDate, lastId, recordsToFetch, modifiedSince);
				string requestContent = requestDocument.ToString();

				// Fetch the next batch of records
				IEnumerable<T> enumerable = GetBatch(requestContent);

				int count_of_dtos_received_in_this_iteration = 0;
				
				using (IEnumerator<T> enumerator = enumerable.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						T dto = enumerator.Current;
						yield return dto;

						// Rember the id we last read
						lastId = dto.Id;
						++count_of_dtos_received_in_this_iteration;
					}
				}

				recordsLeft -= count_of_dtos_received_in_this_iteration;

				if (count_of_dtos_received_in_this_iteration != _recordsPerRoundtrip || recordsLeft <= 0)
				{
					// The server did not send the number of records we requested
					// or we exceeded the request and must stop, no need to make anther roundtrip to check whether there are more.
					break;
				}
			}
		}

		/// <summary>
		/// Creates the XML request content.
		/// </summary>
		protected static XDocument CreateRequestContent(int? deviceId, DateTime? startDate, DateTime? endDate, long? lastId, int count, DateTime? modifiedSince)
		{
			XElement root = new XElement("data");
			XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root);

			if (deviceId != null)
				AddParameter(root, "deviceid", deviceId);

			if (startDate != null)
				AddParameter(root, "startdate", startDate.Value.ToUniversalTime());

			if (endDate != null)
				AddParameter(root, "enddate", endDate.Value.ToUniversalTime());

			AddParameter(root, "count", count);

			if (lastId != null)
				AddParameter(root, "lastid", lastId.Value);

            if (modifiedSince != null && modifiedSince != DataEntityBase.UtcMinValue)
				AddParameter(root, "modified", modifiedSince.Value.ToUniversalTime());

			return doc;
		}

		protected static void AddParameter(XElement x, string key, object value)
		{
			x.Add(new XElement("param", new XAttribute("name", key), new XAttribute("value", value)));
		}


		/// <summary>
		/// Fetches the next batch of items from the server.
		/// </summary>
		protected IEnumerable<T> GetBatch(string requestContent)
		{
			HttpWebRequest httpWebRequest = CreateHttpWebRequest();
			WriteRequestContentToRequestStream(httpWebRequest, requestContent);

			DataSet ds;
			if (TryGetDataSet(httpWebRequest, out ds))
			{
				int version = GetResponseVersion(ds);
				
				using (DataTableReader reader = ds.Tables[0].CreateDataReader())
				{
					while (reader.Read())
						yield return CreateDTO(reader, version);
				}
			}
		}

		/// <summary>
		/// Creates a new HttpWebRequest instance.
		/// </summary>
		protected HttpWebRequest CreateHttpWebRequest()
		{			
			HttpWebRequest stream = (HttpWebRequest)WebRequest.Create(_uriString);
			stream.AutomaticDecompression = DecompressionMethods.GZip;
			stream.AllowAutoRedirect = true;
			stream.Accept = "text/xml";
			stream.AllowWriteStreamBuffering = false;
			stream.KeepAlive = false;
			stream.ContentType = "text/xml";
			stream.Method = "POST";
			stream.Pipelined = false;
			stream.ReadWriteTimeout = (int)Properties.Settings.Default.ReadWriteTimeout.TotalMilliseconds;
			stream.Timeout = (int)Properties.Settings.Default.Timeout.TotalMilliseconds;
			stream.UserAgent = _token.UserAgent;
			stream.Proxy = _token.Proxy;

			if (_token.UseAuthorizationHeader)
				stream.Headers.Add(_token.AuthorizationHeader);
				
			// Applies to read procedures (POST Ic).
			// Tells the web service that it MUST NOT return any content if there is no data to give to the client.
			stream.Headers.Add("X-iControl-Accept-NoContent: true");

			return stream;
		}

		/// <summary>
		/// Writes the specified content to the request stream.
		/// </summary>
		protected void WriteRequestContentToRequestStream(HttpWebRequest httpWebRequest, string content)
		{
			httpWebRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(content);
			using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
			{
				streamWriter.Write(content);
				streamWriter.Close();
			}
		}

		/// <summary>
		/// Gets a DataSet retrieved from the response stream.
		/// Returns false if there's no data to give to the client.
		/// </summary>
		protected static bool TryGetDataSet(HttpWebRequest httpWebRequest, out DataSet ds)
		{
			// 1.4.2.2, 1.4.5.2
			// "The HttpWebResponse class implements the IDisposable Interface to provide a means for the client
			// to explicitly close the underlying connection or release the connection back to the connection pool.
			// Since an HttpWebResponse might hold onto an open network connection, any application should make
			// certain to properly close it once it is no longer needed. In Visual C#, the appropriate way to
			// automatically dispose of an HttpWebResponse is to utilize the using statement."

			using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
			{
				Stream stream = response.GetResponseStream();

				if (response.StatusCode == HttpStatusCode.NoContent)
				{
					// No data
					ds = null;
					return false;
				}

				if (response.ContentType.CompareTo("text/xml") == 0)
				{
					ds = new DataSet();
					ds.ReadXml(stream, XmlReadMode.ReadSchema);
				}
				else
				{
					if (response.ContentType.CompareTo("application/dn-dataset") == 0)
					{
						// Binary serialized datasets are not accepted; only the XML representation is read
						throw new DataAccessException("Unsupported content type in server response: " + response.ContentType);
					}
					else
					{
						throw new DataAccessException("Invalid content type in server response: " + response.ContentType);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the version number (int?) read from the DataSet argument, if present.
		/// </summary>
		protected static int GetResponseVersion(DataSet dataSet)
		{
			int version = 1;
			if (dataSet.ExtendedProperties.ContainsKey("@ReturnValue"))
			{
				version = Convert.ToInt32(dataSet.ExtendedProperties["@ReturnValue"]);
			}
			return version;
		}

		public static MemoryStream ReadFully(Stream stream)
		{
			byte[] buffer = new byte[32768];
			MemoryStream ms = new MemoryStream();
			while (true)
			{
				int read = stream.Read(buffer, 0, buffer.Length);
				if (read <= 0)
					break;
				ms.Write(buffer, 0, read);
			}
			ms.Seek(0, SeekOrigin.Begin);
			return ms;
		}

		/// <summary>
		/// Creates a DTO from the current row of the specified reader.
		/// </summary>
		/// <remarks>The caller is expected to call DataTableReader.Read().</remarks>
		protected abstract T CreateDTO(DataTableReader reader, int version);
	}
}
