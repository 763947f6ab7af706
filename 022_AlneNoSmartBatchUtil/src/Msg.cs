using System;
using System.Text;
using System.Resources;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.Util
{

	/// <remarks>
	/// Encapsulation of message functions.
	/// </remarks>
    public class Msg
    {
        #region Fields

        //  NameSpace
        private static String myNameSpace;

        private static Assembly myAssembly;

        #endregion

        #region Initiate

        /// <summary>
        /// Derives the namespace by cutting the type name at its last dot, so
        /// "AlneNo.SmartBatch.Util.Msg" gives "AlneNo.SmartBatch.Util". Messages then load from
        /// the "AlneNo.SmartBatch.Util.Messages" resource in this assembly. Moving the class to
        /// another namespace changes that resource name.
        /// </summary>
        static Msg()
        {
            myNameSpace = new Msg().GetType().ToString();
			myNameSpace = myNameSpace.Substring(0, myNameSpace.LastIndexOf("."));

            myAssembly = new Msg().GetType().Assembly;
        }
        #endregion

        #region GetMsg_Param0

        /// <summary>
        /// Get message from specified name.
        /// </summary>
        /// <param name="name">Name of error message to retrieve.</param>
        /// <returns>Message</returns>
		public static string GetMsg( string name )
		{
            string[] args = new string[0];
		    return GetMsg( name, args );
		}

		/// <summary>
		/// Get message from specified name.
		/// </summary>
		/// <param name="name">Name of error message to retrieve.</param>
		/// <returns>Message</returns>
		public static string GetMsg( int name )
		{
			// Integer names are looked up as their decimal text, so MsgNum.ValidationError is read
			// from the resource key "129".
			String[] args = new string[0];
			return GetMsg( name.ToString(), args );
		}

        #endregion

        #region GetMsg_Param1

        /// <summary>
        /// Get message from specified name.
        /// </summary>
        /// <param name="name">Name of error message to retrieve.</param>
        /// <param name="arg1">Argument 1 to replace in message.</param>
        /// <returns>Message</returns>
		public static string GetMsg( string name, string arg1 )
		{
            string[] args = new string[1];
            args[0] = arg1;
		    return GetMsg( name, args );
		}

        /// <summary>
        /// Get message from specified name.
        /// </summary>
        /// <param name="name">Name of error message to retrieve.</param>
        /// <param name="arg1">Argument 1 to replace in message.</param>
        /// <returns>Message</returns>
        public static string GetMsg(int name, string arg1)
        {
			string[] args = new string[1];
            args[0] = arg1;
			return GetMsg( name.ToString(), args );
        }

        /// <summary>
        /// Get message from specified name.
        /// </summary>
        /// <param name="name">Name of error message to retrieve.</param>
        /// <param name="arg1">Argument 1 to replace in message.</param>
        /// <param name="arg2">Argument 2 to replace in message.</param>
        /// <returns>Message</returns>
		public static string GetMsg( int name, string arg1, string arg2 )
		{
			string[] args = new string[2];
			args[0] = arg1;
			args[1] = arg2;
			return GetMsg( name.ToString(), args );
		}

		/// <summary>
		/// Get message from specified name.
		/// </summary>
		/// <param name="name">Name of error message to retrieve.</param>
		/// <param name="arg1">Argument 1 to replace in message.</param>
		/// <param name="arg2">Argument 2 to replace in message.</param>
		/// <returns>Message</returns>
		public static string GetMsg( string name, string arg1, string arg2 )
		{
			string[] args = new string[2];
			args[0] = arg1;
			args[1] = arg2;
			return GetMsg( name, args );
		}

		/// <summary>
		/// Get message from specified name.
		/// </summary>
		/// <param name="name">Name of error message to retrieve.</param>
		/// <param name="arg1">Argument 1 to replace in message.</param>
		/// <param name="arg2">Argument 2 to replace in message.</param>
		/// <param name="arg3">Argument 3 to replace in message.</param>
		/// <returns>Message</returns>
		public static string GetMsg( int name, string arg1, string arg2, string arg3 )
		{
			string[] args = new string[3];
			args[0] = arg1;
			args[1] = arg2;
			args[2] = arg3;
			// With an int name this resolves to the GetMsg(int, string[]) overload, which converts
			// the number to its key text.
			return GetMsg( name, args );
		}

        /// <summary>
        /// Get message from specified name.
        /// </summary>
        /// <param name="name">Name of error message to retrieve.</param>
        /// <param name="arg1">Argument 1 to replace in message.</param>
        /// <param name="arg2">Argument 2 to replace in message.</param>
        /// <param name="arg3">Argument 3 to replace in message.</param>
        /// <param name="arg4">Argument 4 to replace in message.</param>
        /// <returns>Message</returns>
		public static string GetMsg( int name, string arg1, string arg2, string arg3, string arg4 )
		{
			string[] args = new string[4];
			args[0] = arg1;
			args[1] = arg2;
			args[2] = arg3;
			args[3] = arg4;
			return GetMsg( name, args );
		}

		#endregion

        #region GetMsg_ParamX

        /// <summary>
        /// Get message from specified name.
        /// </summary>
        /// <param name="name">Name of error message to retrieve.</param>
        /// <param name="args">Array on string arguments.</param>
        /// <returns>Message</returns>
		public static string GetMsg( int name, string[] args )
		{
			return GetMsg( name.ToString(), args );
		}

		/// <summary>
		/// Get message from specified name.
		/// </summary>
		/// <param name="name">Name of error message to retrieve.</param>
		/// <param name="args">Array on string arguments.</param>
		/// <returns>Message</returns>
		public static string GetMsg( string name, string[] args )
		{
			try
			{
				// Retrieve localized message
                string rstr;
				// A missing resource name makes GetString return null, and String.Format then
				// throws. A placeholder index at or beyond args.Length also throws. Both land in
				// the catch below, so callers always get a string and never an exception.
				ResourceManager msgResource = new ResourceManager( myNameSpace + ".Messages", myAssembly);
                
                if (args.Length == 0)
                    rstr = String.Format(msgResource.GetString(name), args).Trim();
                else
                    rstr = String.Format(msgResource.GetString(name), args).Trim();

                //  Remove end '.' if the last character is '..'
                if (rstr.EndsWith(".."))
                    rstr = rstr.Substring(0, rstr.LastIndexOf("."));
                
                //  If last character is ':', ';', or ',' then return
                //  message as is.
                if (rstr.EndsWith(":") ||
                    rstr.EndsWith(";") ||
                    rstr.EndsWith(","))
                {
                    return rstr;
                }
                else
                {
                    //  Otherwise, add '.' onto end of message.
                    if (!rstr.EndsWith(".") && !rstr.EndsWith("?"))
                        rstr += ".";
                    
                    return rstr;
                }
			}
			catch (Exception exc)
			{
				return "Error occurred attempting to access resource file: " + 
							Assembly.GetExecutingAssembly() + " " + exc.ToString();
			}
		}
	#endregion

        #region ShowErrors

        /// <summary>
        /// Show the list of validation errors in a message box.
        /// </summary>
        /// <param name="errors">List of error messages.</param>
        public static void ShowErrors(ArrayList errors)
        {
            // The header always comes from the ValidationError resource and ends with a newline.
            string header = GetMsg((int)MsgNum.ValidationError) + "\n";

            // A single error is shown with ToString, so any object type works here.
            if (errors.Count == 1)
            {
                MessageBox.Show(header + errors[0].ToString(), Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Elements are cast to string in the loop, so a non-string entry throws
            // InvalidCastException. An empty list shows only the header, and a null list throws
            // before any box is shown.
            StringBuilder errorText = new StringBuilder();
            foreach (string error in errors)
            {
                errorText.Append(error + "\n");
            }

            MessageBox.Show(header + errorText.ToString(), Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Structures

        /// <summary>
        /// Keyword texts are compared literally elsewhere; ContactRA and ContactES, for example,
        /// match localSelection exactly. Changing a value changes what those checks accept.
        /// </summary>
        public struct DefaultValues
        {
            public const string SmartBatch32Application = "SB32App";
            public const string AppTitle = " - Application Group: ";
            
            public const string DefaultName = "Default";

			// used to replace keywords in main area when <all> is selected for application group filter
			public const string All = "<all>";
            
            // used for easy lookup purposes, must be < Window Action Categories(first column).  Enables <new> and <edit> keywords.
            public const string Edit = "<edit>";
            public const string New = "<new>";
            public const string None = "<none>";
            public const string Select = "<select>";
            public const string localSelection = "<local>";
            public const string Hidden = "<hidden>";
            public const string Error = "Error";
            public const string ShowAll = "<show all>";
            public const string UserDefined = "<user defined>";
        }

		/// <summary>
		/// Return error messages contained in resource file.
		/// </summary>
		public enum MsgNum
		{
			None = 1002,
			Default = 1003,
			LogStart = 1004,
			InvalidValue = 1005,
			OneOfValues = 1006,
            CantRenameExists = 1007,
			CantMixAndOrConditions = 1008,
			InvalidDirFilterOptions = 1009,
			MustEnterDotNetType = 1010,
			ObjectTypeMustBe = 1011,
			RequiredField = 1001,
			AreYouSureDelete = 11,
			RecordsDeletedSuccess = 14,
			RecordAlreadyExists = 21,
			DependencyNotValid = 1013,
			MustEnterDependFileName = 29,
			CalendarNameRequired = 1014,
			DateValueRange = 1015,
			DoYouWantToExit = 35,
			ExceededMaxAttempt = 36,
			ConnectAttemptFailed = 37,
			OnlyOneAdmin = 52,
			SchedWeeklyNoDays = 1016,
			SpecificDateDuration = 62,
			SpecificDateRunOnConflit = 63,
			SpecificDateNotLessThanToday = 64,
			DurationStartLessEndDate = 65,
			DateGreaterToday = 67,
			SpecificDatesNotSpecified = 1017,
			AreYouSureExecute = 71,
			MustBeOne = 72,
			OperationCompleted = 77,
			OperationFailed = 78,
			DeleteHistoryInRange = 1018,
			AreYouSureDelHistory = 82,
			MustAddOperation = 1019,
			ProcessStartFailed = 92,
			ESCommunicate = 1020,
			RetryAction = 1021,
			InvalidPortSetting = 1022,
			InvalidPortSame = 1023,
			InvalidDbTimeout = 1024,
			ServiceStatusError = 1025,
			OperationStarted = 113,
			ServiceOperationError = 1026,
			FieldTooLong = 126,
			FieldOutOfRange = 127,
			UnexpectedError = 128,
			ValidationError = 129,
			ValidationErrors = 130,
			UnabledToSetRestartStep = 131,
			ComputerAlreadyInList = 132,
			ParametersTooLarge = 133,
			AreYouSureExit = 134,
			SkippingOperator = 135,
			NotifyStartEvent = 136,
			NotifyCompletedEvent = 137,
			NotifyDeletedEvent = 138,
			NotifyNoEntries = 139,
			NotifyEmailSent = 140,
			NotifyEmailError = 141,
			NoAlertList = 142,
			InvalidNumber = 143,
			DependCreateFileWatchWait = 144,
			OperationInStep = 145,
			StepInJob = 146,
			OperationInDepend = 147,
			StepInDepend = 148,
			JobInDepend = 149,
			OperationInAlertList = 150,
			DepedencyFileWatchSched = 151,
            CannotAssignScheduleToFileWatch = 152,
			InvalidComputerField = 153,
			NoSlashes = 154,
			SecurityRefresh = 155,
			BothPasswordsRequired = 156,
			Expired = 157,
			ObjectTypeAndNameDifference = 158,
			NoReportViewAvailable = 159,
			ParamInParamGroup = 160,
			CouldNotObtainComputers = 1027,
			ExecutiveServerStart = 161,
			DeleteQueue = 162,
			DeleteQueueSuccess = 163,
			ComputerGroupInOperation = 164,
			OperatorBeginEndTime = 1029,
			DatabaseSqlIllegalChar = 165,
			DatabaseSqlUnknown = 166,
			InvalidOperationText = 167,
			MultiSelectAction = 168,
			LastAppGroup = 169,
			InvalidOnErrorFields = 170,
			ResumeOnHoldOnly = 171,
			ScheduleViewRecurring = 172,
			ScheduleViewDayValue = 173,
			ConfigFileUpToDate = 174,
			ItemAlreadyInList = 1030,
			ScheduleViewMaxItemsExceeded = 175,
			UnexpectedErrorInEsNotify = 176,
			LiteLimits = 177,
			AppGroupEdition = 178,
			AppGroupDeleteDefault = 179,
			MustBeSingleFsw = 180,
			CannotChangeFswNameType = 181,
			TimeAlreadyInList = 182,
			NoSpecificTimesSpecified = 183,
			NoTimesSpecifiedForDay = 184,
			SchedMonthlyNoDays = 185,
			AreYouSureExecuteIgnore = 186,
			UnexpectedReportError = 1031,
			ScheduleDeleteHasObject = 1028,
			FreeLimits = 187,
			CannotPerformServiceOperation = 1032,
		}
        #endregion
	}
}
