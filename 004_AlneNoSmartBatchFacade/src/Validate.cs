/*
 * Abstract base for validation exceptions that carry a list of error messages, filled by
 * subclasses through the internal errors field and read through Errors.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;

using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.Facade
{
	[Serializable]
	public abstract class Validate : System.ApplicationException , IValidation
	{
		internal ArrayList errors;

		// Must implement this constructor.
		public Validate(SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
				if(errors != null) errors.Clear();
		}

		public Validate()
		{
		}

		public ArrayList Errors
		{
			get
			{
					return errors;
			}
		}
	}
}
