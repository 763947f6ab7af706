/*
 * Describes one module loaded into a process: its name, memory size, base address and file path.
 * Unlike most classes here, it neither derives from AuditData nor implements IData.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	#region ProcessModule
	/// <summary>
	/// This class holds Process Module Information.
	/// </summary>
	[Serializable]
	public class ProcessModuleData
	{
		#region Instance Variables
		/// <summary>
		/// These fields have no initializers, so all four strings start null rather than empty.
		/// Callers that read them must allow for null.
		/// </summary>
		private string moduleName;
		private int moduleMemorySize;
		/// <summary>
		/// The base address is stored as text, so its number format depends on the caller.
		/// </summary>
		private string baseAddress;
		private string fileName;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// ProcessModule object constructor
		/// </summary>
		public ProcessModuleData()
		{
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public string ModuleName 
		{
			get
			{
				return moduleName;
			}
			set
			{
				moduleName = value;
			}
		}
		public int ModuleMemorySize 
		{
			get
			{
				return moduleMemorySize;
			}
			set
			{
				moduleMemorySize = value;
			}
		}
		public string BaseAddress 
		{
			get
			{
				return baseAddress;
			}
			set
			{
				baseAddress = value;
			}
		}		
		public string FileName 
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}
		#endregion Public Properties
	}
	#endregion ProcessModule
}
