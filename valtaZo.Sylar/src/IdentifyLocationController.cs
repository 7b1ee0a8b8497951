/*
 * Turns identifier text containing two numbers into location candidates for IdentifyEntityEvent.
 * HandleIdentifyEntityEvent runs the decimal-degree matcher and then the plain two-number matcher
 * on the same text. Both patterns search anywhere in the string, so text such as "10.5 20.25"
 * yields one WGS84 candidate and one candidate in the active site's SRS. Each matcher writes every
 * regex group to Trace before parsing.
 */
#pragma warning disable S105, SA1602

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using Trace = System.Diagnostics.Trace;

namespace valtaZo.Sylar
{
	internal class IdentifyLocationController
	{
		/// <summary>
		/// Captures two groups, the whole number and, nested inside it, the optional exponent, so
		/// each use of this pattern takes up two group numbers.
		/// </summary>
		public static string RawDecimalNumber = "([-+]?[0-9]*\\.?[0-9]+([eE][-+]?[0-9]+)?)";

		/// <summary>
		/// Captures degrees, minutes and seconds as three groups, e.g. 51°30'26.5" gives 51, 30 and
		/// 26.5.
		/// </summary>
		public static string RawDegreesMinutesSeconds =
			@"([0-9]+)°([0-9]+)'([0-9]*\.?[0-9]*)""";

		// [+-]? -- optional sign
		// 0 or more non digits followed by one dot followed by 1 or more digits -- decimal point is optional
		// [0-9]+([eE][-+]? exponent can be +-, 1 or more digits
		public static string DecimalDegreeGeographicPoint =
			RawDecimalNumber + @"\s*°?[,\s]+" + RawDecimalNumber + @"\s*°?";

		/// <summary>
		/// Groups 1 and 6 hold each whole degree-minute-second value, groups 2 to 4 and 7 to 9 hold
		/// its parts, and groups 5 and 10 hold the hemisphere letters read by
		/// MatchDegreesMinutesSecondsPoint.
		/// </summary>
		public static string DegreesMinutesSecondsPoint =
			// first point
			@"(" + RawDegreesMinutesSeconds + @")\s*([NS])[,\s]+" +
			// second point
			"(" + RawDegreesMinutesSeconds + @")\s*([EW])";

		/// <summary>
		/// Uses the same group layout as DecimalDegreeGeographicPoint but without the degree signs.
		/// Group 1 is the first number and group 3 the second, while groups 2 and 4 are exponents.
		/// </summary>
		public static string Point2D =
			RawDecimalNumber + @"[,\s]+" + RawDecimalNumber;

		private readonly IEventAggregator _eventAggregator;
		private readonly ICoordinateTransformService _coordinateTransformService;

		public IdentifyLocationController(IEventAggregator eventAggregator,
			ICoordinateTransformService coordinateTransformService)
		{
			_eventAggregator = eventAggregator;
			_coordinateTransformService = coordinateTransformService;
		}

		public void Start()
		{
			RegisterEventHandlers();
		}

		private void RegisterEventHandlers()
		{
			_eventAggregator.GetEvent<IdentifyEntityEvent>().Subscribe(HandleIdentifyEntityEvent, true);
		}

		private void HandleIdentifyEntityEvent(IdentifyEntityEventArgs e)
		{
			MatchDecimalDegreeGeographicPoint(e.Identifier, e.IdentifiedEntities);
			MatchPoint2D(e.Identifier, e.IdentifiedEntities);
		}

		private void MatchDecimalDegreeGeographicPoint(string identifier, ICollection<IdentifiedEntity> identifiedEntities)
		{
			var match = Regex.Match(identifier, DecimalDegreeGeographicPoint);
			if (match.Success)
			{
				foreach (Group group in match.Groups)
				{
					Trace.WriteLine(group.Value);
				}

				// InvariantCulture matches the '.' the pattern requires, e.g. "12.5, -3e2" gives
				// 12.5 from group 1 and -300 from group 3 whatever the user's culture.
				var longitude = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
				var latitude = double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
				var spatialLocation = new SpatialLocation(latitude, longitude, _coordinateTransformService.Wgs84);
				// A candidate is added only when the first parsed value lies within ±90 and the
				// second within ±180.
				if (Math.Abs(longitude) <= 90 && Math.Abs(latitude) <= 180)
				{
					identifiedEntities.Add(
						new IdentifiedEntity
						{
							Description = string.Format(CultureInfo.CurrentCulture, "Lat/long: {0}° {1}°", longitude,
								latitude),
							Entity = spatialLocation,
							Relevance = 1
						});
				}
			}
		}

		private void MatchDegreesMinutesSecondsPoint(string identifier, ICollection<IdentifiedEntity> identifiedEntities)
		{
			var match = Regex.Match(identifier, DegreesMinutesSecondsPoint);
			if (match.Success)
			{
				foreach (Group group in match.Groups)
				{
					Trace.WriteLine(group.Value);
				}

				var latitudeDegrees = double.Parse(match.Groups[2].Value);
				var latitudeMinutes = double.Parse(match.Groups[3].Value);
				var latitudeSeconds = double.Parse(match.Groups[4].Value);
				var latitudeSign = match.Groups[5].Value == "S" ? -1 : 1;
				// Minutes and seconds become fractions of a degree, e.g. 51°30'26.5"S gives -(51 +
				// 0.5 + 0.0073611) = -51.5073611.
				var latitudeDecimalDegrees = (latitudeDegrees + (latitudeMinutes / 60) + (latitudeSeconds / 3600)) * latitudeSign;
				var longitudeDegrees = double.Parse(match.Groups[7].Value);
				var longitudeMinutes = double.Parse(match.Groups[8].Value);
				var longitudeSeconds = double.Parse(match.Groups[9].Value);
				var longitudeSign = match.Groups[10].Value == "W" ? -1 : 1;
				var longitudeDecimalDegrees = (longitudeDegrees + (longitudeMinutes / 60) + (longitudeSeconds / 3600)) * longitudeSign;
				var spatialLocation = new SpatialLocation(longitudeDecimalDegrees, latitudeDecimalDegrees,
					_coordinateTransformService.Wgs84);
				identifiedEntities.Add(new IdentifiedEntity
				{
					Description = string.Format(CultureInfo.CurrentCulture, "Lat/long: {0}° {1}°", latitudeDecimalDegrees,
						longitudeDecimalDegrees),
					Entity = spatialLocation,
					Relevance = 1
				});
			}
		}

		private void MatchPoint2D(string identifier, ICollection<IdentifiedEntity> identifiedEntities)
		{
			var match = Regex.Match(identifier, Point2D);
			if (match.Success)
			{
				foreach (Group group in match.Groups)
				{
					Trace.WriteLine(group.Value);
				}

				var x = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
				var y = double.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);
				// There is no range check here; the numbers are taken as easting and northing in
				// the active site's SRS.
				var spatialLocation = new SpatialLocation(x, y, Root.Instance.ActiveSite.Srs);
				identifiedEntities.Add(new IdentifiedEntity
				{
					Description = string.Format(CultureInfo.CurrentCulture, "E/N: {0} {1}", x, y),
					Entity = spatialLocation,
					Relevance = 1
				});
			}
		}
	}
}
