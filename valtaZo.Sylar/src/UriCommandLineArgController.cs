/*
 * Handles a URI passed on the command line after a -uri switch. Start has TryCreateUri pull out
 * the host separately and parse the rest. If the scheme matches the configured setting, the host
 * is treated as a site name: that site is published in an ActivateEvent, and a zoom to the active
 * site's bounding box is queued on the dispatcher. Outcomes are written to Trace and published as
 * ReportIssueEvent at information or warning level.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	internal class UriCommandLineArgController
	{
		private readonly Root _model;
		private readonly IEventAggregator _eventAggregator;
		private string _uriString;

		public UriCommandLineArgController(Root model, IEventAggregator eventAggregator)
		{
			_model = model;
			_eventAggregator = eventAggregator;
		}

		public void Start()
		{
			var args = Environment.GetCommandLineArgs();

			// don't get confused by commandName as first arg
			for (int i = 0; i < args.Length - 1; i++)
			{
				// Every -uri occurrence is processed in turn, and _uriString, used in reports,
				// ends up holding the last value.
				if (args[i].Equals("-uri", StringComparison.InvariantCultureIgnoreCase))
				{
					_uriString = args[i + 1];
					if (TryCreateUri(_uriString, out Uri uri, out string host))
					{
						ProcessUri(uri, host);
						EmitUsageInformation("Application started with URI argument");
					}
					else
					{
						EmitWarning("Failed to parse URI");
					}
				}
			}
		}

		private static bool TryCreateUri(string uriString, out Uri result, out string host)
		{
			result = null;
			host = string.Empty;
			var hostOffset = uriString.IndexOf("//", StringComparison.Ordinal) + 2;
			// hostOffset cannot be -1
			if (hostOffset < 2)
			{
				return false;
			}

			// Without a further slash, the host runs to the end of the string.
			var end = uriString.IndexOf(@"/", hostOffset, StringComparison.Ordinal);
			var hostString = end > hostOffset
				? uriString.Substring(hostOffset, end - hostOffset)
				: uriString.Substring(hostOffset);
			// unescape the host 
			host = Uri.UnescapeDataString(hostString);

			return Uri.TryCreate(uriString.Substring(0, hostOffset) + "host" + uriString.Substring(hostOffset + hostString.Length), UriKind.Absolute, out result);
		}

		private void ProcessUri(Uri uri, string host)
		{
			if (uri.Scheme == Properties.Settings.Default.IcontrolUriScheme)
			{
				ProcessIcontrolScheme(uri, host);
			}
			else
			{
				EmitWarning("Invalid URI scheme");
			}
		}

		private void ProcessIcontrolScheme(Uri uri, string host)
		{
			// icontrol://sitename/4230632,355649,CustomSrs?rotation=31&size=575,413&units=m&showOutline=false
			if (!string.IsNullOrEmpty(host))
			{
				// Site names are compared exactly and case-sensitively. An empty host does nothing
				// and reports nothing.
				var site = _model.Sites.FirstOrDefault(s => (s.Name == host));
				if (site != null)
				{
					PublishActivate(site);
					DispatchDelayedHomeToCurrentSite();
					// else homeCommand is handled by MapToolViewModel when Site is set
				}
				else
				{
					EmitWarning("Unknown site name in URI");
				}
			}
		}

		private void PublishActivate(object entity)
		{
			_eventAggregator.GetEvent<ActivateEvent>().Publish(new ActivateEventArgs { Entity = entity, Sender = this });
		}

		/// <summary>
		/// HomeCommand on site is only called if the view hasn't been moved (gone looking for an elusive NPE), so doing it
		/// again like this
		/// </summary>
		private void DispatchDelayedHomeToCurrentSite()
		{
			// ApplicationIdle runs the zoom after queued dispatcher work, and it reads
			// Root.Instance.ActiveSite at that time rather than the site found above.
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (Root.Instance.ActiveSite.HasBoundingBox)
				{
					_eventAggregator.GetEvent<ZoomToBoundingBoxEvent>()
						.Publish(new ZoomToBoundingBoxEventArgs
						{
							BoundingBox = Root.Instance.ActiveSite.BoundingBox, Srs = Root.Instance.ActiveSite.Srs, Sender = this
						});
				}
			}), DispatcherPriority.ApplicationIdle, Array.Empty<object>());
		}

		private void EmitUsageInformation(string message)
		{
			Trace.WriteLine($"{message}. uri={_uriString}");
			_eventAggregator.GetEvent<ReportIssueEvent>()
				.Publish(new ReportIssueEventArgs(this, message, GetType().Name, IssueLevel.Information, _uriString));
		}

		private void EmitWarning(string message)
		{
			Trace.TraceWarning($"{message}. uri={_uriString}");
			_eventAggregator.GetEvent<ReportIssueEvent>()
				.Publish(new ReportIssueEventArgs(this, message, GetType().Name, IssueLevel.Warning, _uriString));
		}
	}
}
