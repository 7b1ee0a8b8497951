/*
 * Reads and sets a machine's hour meter over the network; the two calls share no state. SetValue
 * posts the new hours as a form to an HTTP endpoint at the given address and port. GetValue opens
 * a raw TCP connection, sends a text command and parses the reply as seconds, which it converts to
 * hours.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace valtaZo.PAMS.DataAccess
{
	public static class ServiceMeterService
	{
		private const int SecondsPerHour = 3600;

		public static void SetValue(IPAddress ipAddress, int port, double serviceMeterHours)
		{
			var req = (HttpWebRequest)WebRequest.Create(new Uri("http://" + ipAddress + ":" + port + "/plugin.php?plugin=pams&pg=smu"));
			req.AllowAutoRedirect = true;
			req.Accept = "application/x-www-form-urlencoded";
			req.AllowWriteStreamBuffering = true;
			req.KeepAlive = false;
			req.ContentType = "application/x-www-form-urlencoded";
			req.Method = "POST";
			req.Pipelined = false;
			req.UserAgent = "iControl";
			req.Credentials = new NetworkCredential(Properties.Settings.Default.DeviceUserName, Properties.Settings.Default.DevicePassword);
			req.PreAuthenticate = true;
			req.Proxy = new WebProxy();
			
			string postData = "setsmuvalue=" + serviceMeterHours.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&action=Set+Hours";
			var postDataBytes = System.Text.Encoding.ASCII.GetBytes(postData);
			// The declared content length must equal the number of bytes written to the request
			// stream below.
			req.ContentLength = postDataBytes.Length;

			using (var reqStream = req.GetRequestStream())
			{
				reqStream.Write(postDataBytes, 0, postDataBytes.Length);
			}

			using (req.GetResponse())
			{
			}
		}

		public static Double GetValue(IPAddress address, Int32 port)
		{
			var buffer = new byte[256];
			string response;

			var endpoint = new IPEndPoint(address, port);
			var receiveLength = 0;
			using (var socket = new Socket(endpoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
			{
				var result = socket.BeginConnect(endpoint, null, null);

				// Waits at most 10 seconds for the connection. If it does not complete, a
				// TimeoutException is thrown and the using block disposes the socket.
				if (result.AsyncWaitHandle.WaitOne(10 * 1000))
				{
					var bytes = Encoding.ASCII.GetBytes("smu");
					socket.Send(bytes);
					// The command is the ASCII text smu followed by a single carriage-return byte.
					socket.Send(new byte[] { 0x0d });
					// Only one Receive call is made, so at most 256 bytes of the reply are parsed.
					receiveLength = socket.Receive(buffer);
				}
				else
				{
					throw new TimeoutException();
				}
			}

			response = Encoding.ASCII.GetString(buffer, 0, receiveLength);
			// The reply must contain SMU = digits secs, with optional spaces; anything else throws
			// FormatException with the reply text. For SMU = 7200 secs the result is 7200 / 3600 =
			// 2 hours.
			var m = Regex.Match(response, @"SMU\s*=\s*(\d+)\s*secs");
			if (!m.Success)
			{
				throw new FormatException(String.Format("Unable to match response: {0}", response));
			}

			var seconds = Double.Parse(m.Groups[1].Value);
			return seconds / SecondsPerHour;
		}
	}
}
