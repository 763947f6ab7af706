/*
 * Checks a server setting's connection string and database password against size limits, without
 * requiring either, and collects failure messages into a caller-supplied list that also survives
 * serialization. Each check writes into msg by ref, then CheckMsg moves any message into the list.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.Facade 
{
	[Serializable]
	public class ServerSettingValidate : Validate
	{
		public ServerSettingValidate(SerializationInfo info, StreamingContext context) : base (info, context) 
		{
			errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}

		public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
		{
			info.AddValue("errors", errors);
			base.GetObjectData (info, context);
		}

		internal ServerSettingValidate (ArrayList errors)
		{
			this.errors = errors;
		}

		string msg;

		private void CheckMsg()
		{
			if (msg != null)
			{
				errors.Add (msg);
				// Clearing msg stops a later check that leaves msg untouched from adding the same
				// message again.
				msg = null;
			}
		}

		internal void CheckDbValues(ServerData sd)
		{
			ValidateField.CheckSizeNotRequired(sd.Connect, 512, "Connect", ref msg);
			CheckMsg();

			ValidateField.CheckSizeNotRequired (sd.DatabasePassword, 32, "Password", ref msg);
			CheckMsg();
		}
	}
}
