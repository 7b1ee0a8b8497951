using valtaZo.Sylar.Common;
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
  /// <summary>
  /// Describes the <see cref="MasterDataChangedEventHandler"/> event of a <see cref="ServerRoot"/> instance
  /// </summary>
  public class MasterDataChangedEventArgs
  {
	public MasterDataChangedEventArgs(object sender, EntitiesChangedAction action, MasterData changedMasterData)
	{
	  this.Sender = sender;
	  this.Action = action;
	  this.ChangedMasterData = changedMasterData;
	}

	/// <summary>
	/// Gets the object sending this event
	/// </summary>
	public object Sender
	{
	  get;
	  private set;
	}

	/// <summary>
	/// Gets the action taken on the Master Data
	/// </summary>
	public EntitiesChangedAction Action
	{
	  get;
	  private set;
	}

	/// <summary>
	/// Gets the changed Master Data.
	/// </summary>
	public MasterData ChangedMasterData
	{
	  get;
	  private set;
	}

  }
}
