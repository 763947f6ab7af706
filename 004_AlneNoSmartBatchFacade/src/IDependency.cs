/*
 * Declares the dependency facade, adding to IFacade a reset call that takes one DependencyData,
 * and a change event.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
	public delegate void DependencyChangedEventHandler(Object sender, DependencyChangedEventArgs e);
	/// <summary>
	/// IDependency interface
	/// </summary>
	public interface IDependency : IFacade
	{
		void ResetFsw( DependencyData dependencyData );
		event DependencyChangedEventHandler changedDependency;
	}
}
