/*
 * Checks the fields of a computer group before the facade writes or deletes it. Each Check method
 * appends a message to the errors list passed to the constructor, the same list the facade then
 * tests and throws with, so one pass collects every failure instead of stopping at the first.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Runtime.Serialization; 
using System.Web.Services;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using msg = AlneNo.SmartBatch.Util.Msg;

namespace AlneNo.SmartBatch.Facade
{
	[Serializable]
    public class ComputerGroupValidate : Validate
    {
        /// <summary>
        /// ValidateField fills this by reference on each call, and a failing check copies it into
        /// errors, so it only ever holds the latest message.
        /// </summary>
        string message;

        public ComputerGroupValidate(SerializationInfo info, 
                StreamingContext context) : base(info, context)
        {
            // Must read the same "errors" key that GetObjectData writes, or the list is lost when
            // the object is deserialized.
            errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
        }

        public override void GetObjectData(SerializationInfo info, 
                    StreamingContext context)
        {
            info.AddValue("errors", errors);
            base.GetObjectData(info, context);
        }



        /// <summary>
        /// Creates a new <c>Validate</c> instance.
        /// </summary>
        internal ComputerGroupValidate(ArrayList errors)
        {
            this.errors = errors;
        }

		internal void CheckAppName(string appName)
		{
			if(!ValidateField.CheckSizeAndName(
				appName, 32, "Application Name", ref message))
				errors.Add(message);
		}

		internal void CheckName(string name)
		{
			if(!ValidateField.CheckSizeAndName(
				name, 32, "Computer Group Name", ref message))
				errors.Add(message);
		}

		internal void CheckDescription(string description)
		{
			if(!ValidateField.CheckSizeAndName(
				description, 64, "Description", ref message))
				errors.Add(message);
		}

		internal void CheckComputers(ArrayList computers)
		{
			if(!ValidateField.MustHaveItems(
				computers.Count, "Computer Group", "Computer", ref message))
				errors.Add(message);
		}

		internal void CheckExists(ComputerGroupData computerGroup)
		{
			// A non-null result names the operations that still use the group, and message 164
			// carries it. Because DeleteValidate throws whenever errors is non-empty, this result
			// alone stops a delete.
			string operations = 
				ComputerGroupReader.ReadComputerGroupsInOperations(computerGroup);

			if(operations != null)
				errors.Add(msg.GetMsg(164, computerGroup.Name, operations));
		}
 
    }
}
