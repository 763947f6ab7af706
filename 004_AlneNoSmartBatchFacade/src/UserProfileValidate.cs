/*
 * Validates a user profile's name, appending any failure message to a caller-owned list that is
 * also serialized under the "errors" key.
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
    /// UserProfileValidate class
    /// </summary>
    [Serializable]
    public class UserProfileValidate : Validate
    {
        /// <summary>
        /// Target of the helper's ref argument; its content is not serialized.
        /// </summary>
        string message; // validate error message text
        public UserProfileValidate( SerializationInfo info, StreamingContext context ) : base( info, context )// ISerializable deserialization constructor
        {
            this.errors = (System.Collections.ArrayList)info.GetValue( "errors", typeof( System.Collections.ArrayList ) );
        }
        /// <summary>
        /// Adds errors before passing on to the base, using the key the deserialization constructor
        /// reads.
        /// </summary>
        public override void GetObjectData( SerializationInfo info, StreamingContext context ) //ISerializable member
        {
             info.AddValue( "errors", this.errors );
             base.GetObjectData( info, context );
        }
        // Constructor
        internal UserProfileValidate( ArrayList errors )
        {
            this.errors = errors;
        }
        /// <summary>
        /// CheckName method
        /// </summary>
        /// <param name="name">string</param>
        internal void CheckName( string name )
        {
            // The user name uses a size of 32 and the label "User Name" for any message.
            if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( name, 32, "User Name", ref message ) )
            {
                this.errors.Add( message );
            }
        }
    }
}
