/*
 * Closed set of repair due choices used by the selector and the converters. Four options stand for
 * symbolic deadlines, each as a fixed UTC date in January 1971. Pick a date and No date carry no
 * date and are compared by reference.
 */
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
    public class RepairDueOption
    {
		/// <summary>
		/// The private constructor keeps the set limited to the static instances below.
		/// </summary>
		private RepairDueOption()
		{

		}
		public static DateTime NextOpportunity = new DateTime(1971, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		public static DateTime Within24Hours = new DateTime(1971, 1, 2, 0, 0, 0, DateTimeKind.Utc);
		public static DateTime NextService = new DateTime(1971, 1, 3, 0, 0, 0, DateTimeKind.Utc);
		public static DateTime MajorService = new DateTime(1971, 1, 4, 0, 0, 0, DateTimeKind.Utc);


		public static string NextOpportunityString = "Next opportunity";
		public static string Within24HoursString = "Within 24 hours";
		public static string NextServiceString = "Next service";
		public static string MajorServiceString = "Major service";
		public static string PickADateString = "Pick a date";

		public static string NoDateString = "No date";

		public static RepairDueOption PickADateOption = new RepairDueOption { DisplayValue = PickADateString };
		public static RepairDueOption NoDateOption = new RepairDueOption { DisplayValue = NoDateString };
		/// <summary>
		/// The combo box shows the options in this order.
		/// </summary>
		public static RepairDueOption[] Options =
		{
			new RepairDueOption {DateValue = NextOpportunity, DisplayValue = NextOpportunityString},
			new RepairDueOption {DateValue = Within24Hours, DisplayValue = Within24HoursString},
			new RepairDueOption {DateValue = NextService, DisplayValue = NextServiceString},
			new RepairDueOption {DateValue = MajorService, DisplayValue = MajorServiceString},
			PickADateOption,
			NoDateOption
		};

		public DateTime? DateValue { get; private set; }

		public string DisplayValue { get; private set; }

		/// <summary>
		/// An unknown date, such as a real calendar date, maps to Pick a date.
		/// </summary>
		public static RepairDueOption FindOption(DateTime magicDateTime)
		{
			return Options.FirstOrDefault(o => o.DateValue == magicDateTime) ?? PickADateOption;
		}

		public static DateTime GetMagicDateTime(RepairDueOption option, DateTime dateTime)
		{
			if (option == PickADateOption)
				return dateTime;
			// No date yields DateTime.MinValue marked as UTC; a fixed option yields its marker
			// date and ignores dateTime.
			return option.DateValue ?? DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
		}

	}
}
