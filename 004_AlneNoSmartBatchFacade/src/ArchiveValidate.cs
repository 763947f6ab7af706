using System;
using System.Collections;
using System.Runtime.Serialization;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// Exception which contains the list of all data validation errors.
	/// </summary>
	[Serializable()]  
	public class ArchiveValidate : System.Exception, IValidation 
	{
		/// <summary>
		/// Construct
		/// </summary>
		/// <param name="errors">Data validation errors</param>
		internal ArchiveValidate(ArrayList errors) 
		{
			// Keeps the caller's list instead of the field initializer's list, so messages added
			// by the Check methods are visible to the caller.
			this.errors = errors;
		}
		
		/// <summary>
		/// Deserialization constructor as with all exceptions for marshalling
		/// </summary> 
		public ArchiveValidate(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The "errors" key must match the one written in GetObjectData, or the list is lost
			// when the exception crosses a remoting boundary.
			errors = (ArrayList) info.GetValue("errors", typeof(ArrayList));
		}
		
		/// <summary>
		/// Data validation errors
		/// </summary>
		public ArrayList Errors 
		{
			get {return errors;}
		}
     		
		/// <summary>
		/// Serialize this object for mashalling
		/// </summary> 
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("errors", errors);
			base.GetObjectData (info, context);
		}
		
		/// <summary>
		/// Remember message from last validation test
		/// </summary>
		private string message; 

		/// <summary>
		/// Data errors that resulted in input validation errors
		/// </summary>
		public ArrayList errors = new ArrayList();

		internal void CheckAppName(string appName)
		{
			// Each failed check appends one message and returns. Checks do not stop at the first
			// failure, so calling several collects all messages in one list.
			if (ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message) == false)
			{
				errors.Add(message);
			}
		}
		
		internal void CheckLocation(string location)
		{
			if (ValidateField.CheckSizeAndName(location, 255, "Location", ref message) == false)
			{
				errors.Add(message);
			}
		}

		internal void CheckPath(string path)
		{
			if (ValidateField.CheckSizeAndName(path, 256, "Path", ref message) == false)
			{
				errors.Add(message);
			}
		}
	}
}
