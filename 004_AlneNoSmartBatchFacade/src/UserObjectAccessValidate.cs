/*
 * Validates user object access input by appending failure messages to a list the caller supplies.
 * Its one check tests the application name. The list round-trips through serialization under the
 * key "errors".
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// UserObjectAccessValidate class
    /// </summary>
    [Serializable]
    public class UserObjectAccessValidate : Validate
    {
        string message; // validate error message text
        /// <summary>
        /// Runs the base deserialization constructor first, then restores the errors list from the
        /// key that GetObjectData writes.
        /// </summary>
        public UserObjectAccessValidate( SerializationInfo info, StreamingContext context ) : base( info, context )// ISerializable deserialization constructor
        {
            this.errors = (System.Collections.ArrayList)info.GetValue( "errors", typeof( System.Collections.ArrayList ) );
        }
        public override void GetObjectData( SerializationInfo info, StreamingContext context ) //ISerializable member
        {
             info.AddValue( "errors", this.errors );
             base.GetObjectData( info, context );
        }
        // Constructor
        internal UserObjectAccessValidate( ArrayList errors )
        {
            // Stores the caller's list itself, so appended errors show up there.
            this.errors = errors;
        }
        /// <summary>
        /// CheckAppName method
        /// </summary>
        /// <param name="appName">string</param>
        internal void CheckAppName( string appName )
        {
            // Checks the application name with a size of 32; a failure appends the helper's
            // message text.
            if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( appName, 32, "Application Name", ref message ) )
            {
                this.errors.Add( message );
            }
        }
    }
}
