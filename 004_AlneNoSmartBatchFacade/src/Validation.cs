/*
 * Exception thrown by the facades when checks fail, carrying the collected error list. The list is
 * written under the key errors and read back during deserialization, so it survives crossing a
 * remoting boundary.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
        
	/// <summary>
	/// Exception used when validation error occured
	/// </summary>
	[Serializable]
	public class Validation :  Validate
	{
		public Validation(ArrayList errors) 
		{
			this.errors = errors;
		}

        public Validation(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}
        
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("errors", errors);
			
			base.GetObjectData(info, context);
		}
	}
}
