/*
 * Talks to a lighting plant over HTTP GET and reports each reply as a
 * PamsLightingPlantRecordReceivedEvent carrying either a status record or the error.
 * SendStateChangeRequest and SendStatePollRequest both go through SendHttpRequest, which stores
 * the request in the shared httpWebRequest field and then starts it asynchronously.
 * ReceiveHttpWebRequestCallback runs when the reply arrives, turns the lightingplant element into
 * a PamsLightingPlantStatusRecord via CreatePamsLightingPlantStatusRecord and
 * ParseLightingPlantState, and frees the field only if it still holds that same request. A state
 * change always aborts a pending request, whereas a poll aborts it only once it is older than
 * connectTimeout.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Practices.Prism.Events;
using System.Diagnostics;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
	/// <summary>
	/// Issues HTTP requests.
	/// </summary>
	class PamsLightingPlantCommunicationService : IPamsLightingPlantCommunicationService
	{
		/// <summary>
		/// Age after which a poll gives up on a still-pending request and replaces it; while a
		/// pending request is younger than this, polls do nothing.
		/// </summary>
		static readonly TimeSpan connectTimeout = new TimeSpan(0, 0, 65);
		private readonly IEventAggregator eventAggregator;
		/// <summary>
		/// The request currently awaiting a reply, or null; set by SendHttpRequest and cleared by
		/// AbortRequest on the caller's thread and by the callback on the response thread, so it is
		/// shared across threads.
		/// </summary>
		private HttpWebRequest httpWebRequest;
		/// <summary>
		/// Time captured at the start of the last send; SendStatePollRequest adds connectTimeout to
		/// it to judge whether the pending request is stale.
		/// </summary>
		private DateTime lastRequestTime;
		
		//
		// Constructor(s)
		//
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PamsLightingPlantCommunicationService"/> class.
		/// </summary> 
		public PamsLightingPlantCommunicationService(IEventAggregator eventAggregator)
		{
			this.eventAggregator = eventAggregator;
		}

		//
		// Methods
		//
		
		private EngineState ParseLightingPlantState(string s)
        {
            // Matching is case-insensitive, so "ON" and "On" both give EngineState.On; any other
            // text gives Unknown.
            var t = s.ToLower();
            if (t.Equals("on"))
            {
                return EngineState.On;
            }
            if (t.Equals("off"))
            {
                return EngineState.Off;
            }
            if (t.Equals("starting"))
            {
                return EngineState.Starting;
            }
            if (t.Equals("stopping"))
            {
                return EngineState.Stopping;
            }
            return EngineState.Unknown;
        }

        /// <summary>
        /// Reads one lightingplant element in either of two layouts, chosen by whether an engine
        /// attribute is present; any failure, such as a missing generator or errormask attribute or
        /// an unparsable number, is rethrown as an ApplicationException wrapping the cause, which
        /// the callback then publishes as an error.
        /// </summary>
        private PamsLightingPlantStatusRecord CreatePamsLightingPlantStatusRecord(XElement xElement)
        {
            try
            {
                var l = new PamsLightingPlantStatusRecord();
                if (xElement.Attribute("engine") != null)
                {
                    l.EngineState = ParseLightingPlantState(xElement.Attribute("engine").Value);
                    l.EngineStartMethod = (string) xElement.Attribute("enginestarttype");
                    // In this layout errormask is read by the XAttribute uint conversion as a
                    // plain decimal number, and a missing attribute throws.
                    l.ErrorMask = (uint) xElement.Attribute("errormask");
                }
                else
                {
                    l.EngineState = ParseLightingPlantState(xElement.Attribute("generator").Value);
                    l.EngineStartMethod = (string) xElement.Attribute("genstarttype");
                    // Here the first two characters of errormask are cut off before hex parsing:
                    // "0x1A" becomes "1A" and then 26; a value shorter than two characters makes
                    // Substring throw.
                    l.ErrorMask = uint.Parse(
                        xElement.Attribute("errormask").Value.Substring(
                            2,
                            xElement.Attribute("errormask").Value.Length - 2),
                        NumberStyles.HexNumber);
                }

                l.SirenState = (string) xElement.Attribute("siren");
                // When lightsenabled is absent, the light counts as on exactly when the engine
                // state is On.
                l.IsLightOn = xElement.Attribute("lightsenabled") != null
                    ? (bool?) xElement.Attribute("lightsenabled")
                    : l.EngineState == EngineState.On;
                // The nullable casts yield null for absent attributes, so a missing optional
                // reading becomes null rather than an error.
                l.FuelPercent = (float?) xElement.Attribute("fuelpercent");
                l.CoolantTemperature = (float?) xElement.Attribute("coolantdeg");
                l.CoolantLevel = (float?) xElement.Attribute("coolantlvl");
                l.OilPressure = (float?) xElement.Attribute("oilpresspa");
                l.BatteryVoltage = (float?) xElement.Attribute("batteryvoltage");
                l.FuelAlarm = (bool?) xElement.Attribute("fuelalarm");
                l.CoolantTemperatureAlarm = (bool?) xElement.Attribute("coolanttempalarm");
                l.CoolantLevelAlarm = (bool?) xElement.Attribute("coolantlevelalarm");
                l.OilAlarm = (bool?) xElement.Attribute("oilalarm");
                l.IsBoomUp = (bool?) xElement.Attribute("boomup");
                l.IsDoor0Up = (bool?) xElement.Attribute("door0up");
                l.IsDoor1Up = (bool?) xElement.Attribute("door1up");
                // The timestamp is the receipt time in UTC, not a time reported by the plant.
                l.Timestamp = DateTime.UtcNow;
                return l;
            }
            catch (Exception e)
            {
                throw new ApplicationException("Status message had errors: " + e.Message, e);
            }
        }
		
		private void ReceiveHttpWebRequestCallback(IAsyncResult result, HttpWebRequest request)
		{
			// The plant passed as state to BeginGetResponse comes back here, so the published
			// event names which plant replied.
			var lightingPlant = (PamsLightingPlant) result.AsyncState;
            try
            {
                using (var httpWebResponse = (HttpWebResponse) request.EndGetResponse(result))
                {
                    using (var xmlReader = XmlReader.Create(httpWebResponse.GetResponseStream()))
                    {
                        // SingleOrDefault gives null when there is no lightingplant element and
                        // throws when there are several, which lands in the generic catch and is
                        // published as an error.
                        var lightingPlantElement =
                            XElement.Load(xmlReader).Descendants("lightingplant").SingleOrDefault();
                        // With no element the event is still published, with a null Record and no
                        // Error.
                        var statusRecord = lightingPlantElement != null
                            ? CreatePamsLightingPlantStatusRecord(lightingPlantElement)
                            : null;
                        eventAggregator.GetEvent<PamsLightingPlantRecordReceivedEvent>().Publish(
                            new PamsLightingPlantRecordReceivedEventArgs
                            {
                                Record = statusRecord,
                                LightingPlant = lightingPlant
                            });
                    }
                }
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.RequestCanceled)
            {
                // Aborted in favour of a newer request: not a communication error.
            }
            catch (Exception ex)
            {
                // Any other failure, including HTTP errors and the ApplicationException from
                // parsing, is reported through the same event with Error set and no Record.
                eventAggregator.GetEvent<PamsLightingPlantRecordReceivedEvent>().Publish(
                    new PamsLightingPlantRecordReceivedEventArgs
                    {
                        Error = ex,
                        LightingPlant = lightingPlant
                    });
            }
            finally
            {
                // Only this request's own slot is freed; a newer pending request stays.
                Interlocked.CompareExchange(ref httpWebRequest, null, request);
            }
        }
		
		private HttpWebRequest SendHttpRequest(
			string host,
			int port,
			string parameters,
			PamsLightingPlant state)
		{
			// The caller's parameters are appended unchanged to the fixed query string, for
			// example "&lpstatus=1" for a poll.
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://" + host + ":" + port.ToString() + "/plugin.php?plugin=pams&pg=plantManager&nexisxml=1" + parameters);
			httpWebRequest.AllowAutoRedirect = true;
			httpWebRequest.Accept = "text/xml";
			httpWebRequest.AllowWriteStreamBuffering = false;
			httpWebRequest.KeepAlive = false;
			httpWebRequest.ContentType = "text/xml";
			httpWebRequest.Method = "GET";
			httpWebRequest.Pipelined = false;
			httpWebRequest.UserAgent = "NexisMeshManager/1.0";
			// Credentials come from application settings and are attached to every request this
			// method builds.
			NetworkCredential networkCredential = new NetworkCredential(Properties.Settings.Default.PlantUserName, Properties.Settings.Default.PlantPassword);
			httpWebRequest.Credentials = networkCredential;
			// The system proxy is used, authenticating with the current user's default
			// credentials.
			IWebProxy default_proxy = WebRequest.GetSystemWebProxy();
			ICredentials defaultCredentials = CredentialCache.DefaultCredentials;
			default_proxy.Credentials = defaultCredentials;
			httpWebRequest.Proxy = default_proxy;
			httpWebRequest.PreAuthenticate = true;
			// Recorded before it is sent, so that a reply arriving at once finds (and frees) its own request.
			this.httpWebRequest = httpWebRequest;
			// The lambda captures this call's own request, so the callback ends and frees that
			// request even if the field has already moved on to a newer one.
			httpWebRequest.BeginGetResponse(r => ReceiveHttpWebRequestCallback(r, httpWebRequest), state);
			return httpWebRequest;
		}

		/// <summary>
		/// Cancels the tracked request, whose callback then sees RequestCanceled and publishes
		/// nothing; an exception from Abort is traced rather than thrown, and the field is cleared
		/// in every case.
		/// </summary>
		private void AbortRequest()
		{
		    try
		    {
		        httpWebRequest.Abort();
		    }
		    catch (Exception ex)
		    {
		        Trace.TraceError("Failed to abort HttpWebRequest: {0}", ex);
		    }
		    finally
		    {
		        httpWebRequest = null;
		    }
		}
		
		//
		// IPamsLightingPlantCommunicationService Members
		//
		
		/// <summary>
		/// Sends the state change request.
		/// </summary>
		/// <param name='host'>
		/// Host.
		/// </param>
		/// <param name='port'>
		/// Port.
		/// </param>
		/// <param name='requestedGeneratorState'>
		/// Requested generator state.
		/// </param>
		/// <param name='role'>
		/// Role.
		/// </param>
		public void SendStateChangeRequest(
			string host,
			int port,
			EngineState requestedGeneratorState,
			PamsLightingPlant role)
		{
		    // The time is taken before sending and stored afterwards, so lastRequestTime marks
		    // when this request began.
		    DateTime utcNow = DateTime.UtcNow;
		    // A command never waits: any pending request, poll or command, is aborted first.
		    if (httpWebRequest != null)
		        AbortRequest();
		    // Off maps to lpctl=0 and On to lpctl=1; any other state throws ArgumentException.
		    if (requestedGeneratorState == EngineState.Off)
		    {
		        SendHttpRequest(host, port, "&lpctl=0", role);
		    }
		    else
		    {
		        if (requestedGeneratorState != EngineState.On)
		            throw new ArgumentException("Value must be GeneratorState.ON or GeneratorState.OFF",
				    "requestedGeneratorState");
		        SendHttpRequest(host, port, "&lpctl=1", role);
		    }
		    lastRequestTime = utcNow;
        }

		/// <summary>
		/// Sends the state poll request.
		/// </summary>
		/// <param name='host'>
		/// Host.
		/// </param>
		/// <param name='port'>
		/// Port.
		/// </param>
		/// <param name='role'>
		/// Role.
		/// </param>
		public void SendStatePollRequest(string host, int port, PamsLightingPlant role)
		{
		    // Example with connectTimeout at 65 s: if a request sent at t=0 is still pending, a
		    // poll at t=30 s returns without doing anything, while one at t=70 s aborts it and
		    // sends a new poll.
		    DateTime utcNow = DateTime.UtcNow;
		    if (httpWebRequest != null)
		    {
		        // Equality counts as not yet stale, so a poll at exactly 65 s is still skipped.
		        if (utcNow.CompareTo(lastRequestTime.Add(connectTimeout)) <= 0)
		            return;
		        AbortRequest();
		    }
		    // lastRequestTime changes only when a request is actually sent, so skipped polls do
		    // not push the stale deadline back.
		    SendHttpRequest(host, port, "&lpstatus=1", role);
		    lastRequestTime = utcNow;
		}
	}
}
