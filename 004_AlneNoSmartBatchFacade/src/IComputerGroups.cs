/*
 * Declares the computer-group facade: the shared IFacade operations, a status update for one
 * computer entry, and an event raised when a group changes.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// ComputerGroupChangedEvent handler
	/// </summary>
	public delegate void ComputerGroupChangedEventHandler( Object sender, ComputerGroupChangedEventArgs e );


	/// <summary>
	/// IComputerGroups interface
	/// </summary>
	public interface IComputerGroups : IFacade
	{
		void UpdateComputerStatus( ComputerGroupComputerData computerGroupComputerData );
		event ComputerGroupChangedEventHandler changedComputerGroup;
	}
}
