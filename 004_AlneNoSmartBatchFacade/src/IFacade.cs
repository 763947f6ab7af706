using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// IFacade interface
	/// </summary>
	public interface IFacade
	{
		/// <summary>
		/// Lookups are scoped by application name; the write methods take the general IData type.
		/// </summary>
		SortedList Items( string appName );
		IData Item( string appName, string name );
		void Delete( IData data );
		void Add( IData data );
		void Update( IData data );
	}
	/// <summary>
	/// Event changed types enumeration
	/// </summary>
	public enum EventChangedTypes
	{
		/// <summary>
		/// Numbering starts at 1, so an unset value of 0 matches no named change type.
		/// </summary>
		Add = 1,
		Update = 2,
		Delete = 3,
		Reset = 4
	}
}
