/*
 * Keeps one loader device's targets and timing totals, and raises a change notice only when a
 * setter receives a different value. The two TimeSpan totals are hidden from XmlSerializer and
 * written instead through tick-count properties. Their setters route back through the TimeSpan
 * setters, so deserializing also fires the TimeSpan change notices. Clone gives a field-by-field
 * copy, and AreValuesChanged tests only the two targets.
 */
using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// A utility class that encapsulates information about what is to be calculated and recorded during a Loader session. These settings are 
	/// used by the server when processing incoming data and sending it onto clients.
	/// </summary>
	[Serializable()]
	public class DashboardLoaderSettingEntry : ICloneable, INotifyPropertyChanged
	{
		#region Private Members
		private long _deviceId;
		private double	_targetRate;
		private double	_targetTotal;
		private TimeSpan	_totalLoading;
		private TimeSpan	_totalWorked;
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Makes a copy of this dashboard setting entry.
		/// </summary>
		/// <returns>Returns an object that encapsulates the dashboard loader setting entry's values.</returns>
		public object Clone()
		{
			// MemberwiseClone copies every field, including the PropertyChanged delegate, so a
			// clone starts with the same subscribers as its source. All data fields are value
			// types, so later edits to either copy do not affect the other.
			return MemberwiseClone();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Checks to see if the target values are set. If either the Target Rate or the Target total is > 0, it will consider it a valid
		/// value to updated. By Default, a constructed object have a TargetRate and TargetTotal set to 0.0. This function will return false
		/// whenever this situation occurs.
		/// </summary>
		/// <returns>Returns true if the TargetRate or TargetTotal values are > 0.</returns>
		public bool AreValuesChanged()
		{
			// Only strictly positive targets count. TargetRate 0 with TargetTotal 12.5 gives true,
			// while both at 0, or both negative, gives false. The time totals and DeviceId are
			// never checked.
			bool areValues = false;

			if ( TargetRate > 0.0)
			{
				areValues = true;
			}

			if ( TargetTotal > 0.0)
			{
				areValues = true;
			}

			return areValues;
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or Set the Equipment Id value associated with this object.
		/// </summary>
		public long DeviceId
		{
			get { return _deviceId;	}
			set
			{
				// Because the value is compared first, assigning the current value raises no
				// PropertyChanged; the other setters follow the same rule.
				if (value != _deviceId)
				{
					_deviceId = value;
					OnPropertyChanged(new PropertyChangedEventArgs("DeviceId"));
				}
			}
		}

		/// <summary>
		/// Gets or Sets the target rate to use when the Loader device is working. 
		/// </summary>
		public double TargetRate
		{
			get { return _targetRate; }
			set
			{ 
				if (value != _targetRate)
				{
					_targetRate = value;
					OnPropertyChanged(new PropertyChangedEventArgs("TargetRate"));
				}
			}
		}

		/// <summary>
		/// Gets or Sets the Target Total value for the equipment.
		/// </summary>
		public double TargetTotal
		{
			get { return _targetTotal; }
			set
			{
				if (value != _targetTotal)
				{
					_targetTotal = value;
					OnPropertyChanged(new PropertyChangedEventArgs("TargetTotal"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the value for the Total Loading amount of time being timed for a given period.
		/// </summary>
		[XmlIgnore()]
		public TimeSpan TotalLoading
		{
			get { return _totalLoading; }
			set
			{
				if (value != _totalLoading)
				{
					_totalLoading = value;
					OnPropertyChanged(new PropertyChangedEventArgs("TotalLoading"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the value for the Total Worked amount of time being timed for a given period.
		/// </summary>
		[XmlIgnore()]
		public TimeSpan TotalWorked
		{
			get { return _totalWorked; }
			set
			{
				if (value != _totalWorked)
				{
					_totalWorked = value;
					OnPropertyChanged(new PropertyChangedEventArgs("TotalWorked"));
				}
			}
		}
		
		// These properites are marked as XmlElements so that the items are not considered attributes...

		/// <summary>
		/// Gets or Sets the Total Loading as it's Tick value. This is used when serializing a DashboardLoaderSetting object
		/// so that we can generate a nice XML data file output.
		/// </summary>
		[XmlElement()]
		public long TotalLoadingTicks
		{
			// One TimeSpan tick is 100 nanoseconds, so a one-second total is written as 10000000.
			// The setter assigns through TotalLoading, so listeners see a "TotalLoading" notice
			// rather than one for this property.
			get { return _totalLoading.Ticks; }
			set { TotalLoading = new TimeSpan( value ); }
		}

		/// <summary>
		/// Gets or Sets the Total Worked as it's Tick value. This is used when serializing a DashboardLoaderSetting object
		/// so that we can generate a nice XML data file output.
		/// </summary>
		[XmlElement()]
		public long TotalWorkedTicks
		{
			// Reads through the TotalWorked property, which returns the same field value that the
			// loading counterpart reads directly.
			get { return TotalWorked.Ticks; }
			set { TotalWorked = new TimeSpan( value ); }
		}

		#endregion

		#region INotifyPropertyChanged members
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// With no subscribers the event is null, so raising it is skipped.
			if (PropertyChanged != null)
			{
				PropertyChanged(this,e);
			}
		}
		#endregion
	}
}
