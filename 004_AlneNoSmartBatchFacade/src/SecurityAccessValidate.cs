/*
 * Collects user-name validation failures into a caller-supplied error list, and carries that list
 * through serialization under the key "errors" alongside the base class state.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade 
{
	[Serializable]
	public class SecurityAccessValidate : Validate
	{
		public SecurityAccessValidate(SerializationInfo info, StreamingContext context) : base (info, context) 
		{
			errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}

		public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
		{
			info.AddValue("errors", errors);
			base.GetObjectData (info, context);
		}

		internal SecurityAccessValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		string message;

		internal void CheckName(string name)
		{
			// Only a false result appends message, which holds the text the check wrote through
			// ref; 32 is the size limit passed in.
			if (!ValidateField.CheckSizeAndName(name, 32, "User Name", ref message))
			{
				errors.Add(message);
			}
		}
	}
}
