/*
 * A serializable snapshot of figures about one operating-system process: identity, priority,
 * memory sizes, handle, thread and module counts, exit code and window title. Nothing here reads a
 * process, so every value is whatever the caller copies in. Numbers that are never set read as
 * zero, and strings as empty.
 */
using System;
using System.Diagnostics;

namespace AlneNo.SmartBatch.Data
{
	#region ProcessInfoData
	/// <summary>
	/// This class holds Process.Information.
	/// </summary>
	[Serializable]
	public class ProcessInfoData : IData
	{
		#region Instance Variables
		private int processId;
		private string processName = string.Empty;
		/// <summary>
		/// The start time and both processor times are kept as strings. Their format is set by
		/// whoever fills them, and comparing them as text need not order them by time.
		/// </summary>
		private string startTime = string.Empty;
		private int basePriority;
		private string userProcessorTime = string.Empty;
		/// <summary>
		/// Memory sizes are long, so byte counts above Int32.MaxValue (2,147,483,647) fit without
		/// loss.
		/// </summary>
		private long pagedMemorySize;
		private long privateMemorySize;
		private long pagedSystemMemorySize;
		private long nonPagedSystemMemorySize;
		private long workingSet;
		private long virtualMemorySize;
		/// <summary>
		/// ProcessorAffinity and Handle are int, so the caller must convert any wider source value.
		/// An unchecked cast of a value above 2,147,483,647 wraps to a negative number.
		/// </summary>
		private int processorAffinity;
		private int moduleCount;
		/// <summary>
		/// Defaults to 0, so an exit code that was never set cannot be told apart from a process
		/// that returned 0.
		/// </summary>
		private int exitCode;
		private int handle;
		private int handleCount;
		private int threadCount;
		private string mainWindowTitle = string.Empty;
		private string processorTime = string.Empty;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// Process Data object constructor
		/// </summary>
		public ProcessInfoData()
		{
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public int ProcessId
		{
			get
			{
				return processId;
			}
			set
			{
				processId = value;
			}
		}		
		public string ProcessName
		{
			get
			{
				return processName;
			}
			set
			{
				processName = value;
			}
		}
		public string StartTime
		{
			get
			{
				return startTime;
			}
			set
			{
				startTime = value;
			}
		}
		public int BasePriority
		{
			get
			{
				return basePriority;
			}
			set
			{
				basePriority = value;
			}
		}

		public string UserProcessorTime
		{
			get
			{
				return userProcessorTime;
			}
			set
			{
				userProcessorTime = value;
			}
		}

		public long PagedMemorySize
		{
			get
			{
				return pagedMemorySize;
			}
			set
			{
				pagedMemorySize = value;
			}
		}
		
		public long PrivateMemorySize
		{
			get
			{
				return privateMemorySize;
			}
			set
			{
				privateMemorySize = value;
			}
		}
		
		public long PagedSystemMemorySize
		{
			get
			{
				return pagedSystemMemorySize;
			}
			set
			{
				pagedSystemMemorySize = value;
			}
		}
		
		public long NonPagedSystemMemorySize
		{
			get
			{
				return nonPagedSystemMemorySize;
			}
			set
			{
				nonPagedSystemMemorySize = value;
			}
		}
		
		public long WorkingSet
		{
			get
			{
				return workingSet;
			}
			set
			{
				workingSet = value;
			}
		}
		
		public long VirtualMemorySize
		{
			get
			{
				return virtualMemorySize;
			}
			set
			{
				virtualMemorySize = value;
			}
		}		

		public int ProcessorAffinity
		{
			get
			{
				return processorAffinity;
			}
			set
			{
				processorAffinity = value;
			}
		}
		
		public int ModuleCount
		{
			get
			{
				return moduleCount;
			}
			set
			{
				moduleCount = value;
			}
		}
		
		public int ExitCode
		{
			get
			{
				return exitCode;
			}
			set
			{
				exitCode = value;
			}
		}
		
		public int Handle
		{
			get
			{
				return handle;
			}
			set
			{
				handle = value;
			}
		}
		
		public int HandleCount
		{
			get
			{
				return handleCount;
			}
			set
			{
				handleCount = value;
			}
		}
		
		public int ThreadCount
		{
			get
			{
				return threadCount;
			}
			set
			{
				threadCount = value;
			}
		}
				
		public string MainWindowTitle
		{
			get
			{
				return mainWindowTitle;
			}
			set
			{
				mainWindowTitle = value;
			}
		}		

		public string ProcessorTime
		{
			get
			{
				return processorTime;
			}
			set
			{
				processorTime = value;
			}
		}
		#endregion Public Properties
	}
	#endregion ProcessInfoData
}
