using System;
using System.Collections;
using System.Runtime.Serialization;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>Summary description for NotifyValidate. </summary>

	[Serializable]
	public class NotifyValidate : Validate
	{
       
		/// <summary>
		/// NotifyValidate
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public NotifyValidate(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			// Reads the list GetObjectData stored under "errors". Both methods must use the same
			// key.
			errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}
        
		/// <summary>
		/// GetObjectData
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("errors", errors);
			
			// The base class adds its own state after the error list.
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// NotifyValidate
		/// </summary>
		/// <param name="errors"></param>
		/// <returns></returns> 
		internal NotifyValidate(ArrayList errors)
		{
			// Keeps the caller's list by reference, so errors added here are seen by the caller
			// without being copied.
			this.errors = errors;
		}
	}
}
