/*
 * Renders a TruckLoadCycleFlags value as a comma-separated English description for display. Each
 * flag is tested in a fixed order, and its phrase is appended when that bit is set, with ", "
 * written before every phrase after the first. The exact None value gives "Automatic". A value
 * that is not a TruckLoadCycleFlags gives "Unknown", and converting back throws.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public class LoadCycleFlagToStringConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is TruckLoadCycleFlags)
      {
        var tlcFlags = (TruckLoadCycleFlags)value;
        var builder = new StringBuilder();

        // This is an equality test, not a mask test, so "Automatic" is produced only for the exact
        // None value.
        if (tlcFlags == TruckLoadCycleFlags.None)
        {
          builder.Append("Automatic");
        }
        // The separator depends on whether the builder already holds text. For example,
        // NoPairedLoader plus TimedOut gives "No paired loader, Cycle not yet completed", with no
        // leading comma.
        if ((tlcFlags & TruckLoadCycleFlags.NoPairedLoader) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("No paired loader");
        }
        if ((tlcFlags & TruckLoadCycleFlags.NotLoadedBySpotter) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Dump not detected");
        }
        if ((tlcFlags & TruckLoadCycleFlags.InvalidPayload) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Invalid payload detected");
        }
        if ((tlcFlags & TruckLoadCycleFlags.ReweighMissing) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Second gear reweigh not detected");
        }
        if ((tlcFlags & TruckLoadCycleFlags.NotMoved) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Loading not detected");
        }
        if ((tlcFlags & TruckLoadCycleFlags.ManualAdd) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Cycle manually added");
        }
        if ((tlcFlags & TruckLoadCycleFlags.ManualOverride) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Loader manually selected");
        }
        if ((tlcFlags & TruckLoadCycleFlags.ModifiedInDataEditor) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Cycle modified in Data Editor");
        }
        if ((tlcFlags & TruckLoadCycleFlags.TimedOut) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Cycle not yet completed");
        }
        if ((tlcFlags & TruckLoadCycleFlags.NotMoving) != 0)
        {
          if (builder.Length != 0)
          {
            builder.Append(", ");
          }
          builder.Append("Start of cycle not detected");
        }
        // A value other than None that has none of the tested bits set returns an empty string
        // rather than "Unknown".
        return builder.ToString();
      }

      return "Unknown";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
