/*
 * Validates user role input field by field: user name, domain name and role name. Each goes
 * through the same ValidateField helper, and failure text is appended to a caller-owned errors
 * list. That list is also serialized under "errors".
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
    /// UserRoleValidate class
    /// </summary>
    [Serializable]
    public class UserRoleValidate : Validate
    {
        /// <summary>
        /// Each check overwrites this field, so it is read only right after the call that set it.
        /// </summary>
        string message; // validate error message text
        public UserRoleValidate( SerializationInfo info, StreamingContext context ) : base( info, context )// ISerializable deserialization constructor
        {
            this.errors = (System.Collections.ArrayList)info.GetValue( "errors", typeof( System.Collections.ArrayList ) );
        }
        public override void GetObjectData( SerializationInfo info, StreamingContext context ) //ISerializable member
        {
             info.AddValue( "errors", this.errors );
             base.GetObjectData( info, context );
        }
        // Constructor
        internal UserRoleValidate( ArrayList errors )
        {
            // Shares the caller's list by reference, so checks called in sequence collect their
            // messages there.
            this.errors = errors;
        }
        /// <summary>
        /// CheckUserName method
        /// </summary>
        /// <param name="name">string</param>
        internal void CheckUserName( string name )
        {
            if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( name, 32, "User Name", ref message ) )
            {
                this.errors.Add( message );
            }
        }
		internal void CheckDomainName( string name )
		{
			// The domain name uses the same size as the user name, 32.
			if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( name, 32, "Domain Name", ref message ) )
			{
				this.errors.Add( message );
			}
		}
		internal void CheckRoleName( string name )
		{
			// The role name allows a size of 40, larger than the 32 used for user and domain
			// names.
			if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( name, 40, "Role Name", ref message ) )
			{
				this.errors.Add( message );
			}
		}
    }
}
