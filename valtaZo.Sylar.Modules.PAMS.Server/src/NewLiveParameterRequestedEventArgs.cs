/*
 * Event data pairing a device with a parameter identifier; both are set once by the constructor
 * and are read-only afterwards.
 */
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
  public class NewLiveParameterRequestedEventArgs : EventArgs
  {
	public NewLiveParameterRequestedEventArgs(Device device, uint parameterId)
	{
	  this.Device = device;
	  this.ParameterId = parameterId;
	}

	public Device Device
	{
	  get;
	  private set;
	}

	public uint ParameterId
	{
	  get;
	  private set;
	}

  }
}
