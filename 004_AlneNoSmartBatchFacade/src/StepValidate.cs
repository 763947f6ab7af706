/*
 * Collects step validation errors into a list the caller supplies instead of throwing. Each Check
 * method tests one field or condition and appends a message when it fails. The field checks call
 * ValidateField helpers that report their text through the shared message field by ref. The later
 * checks query stored data through StepReader and Dependency for jobs, dependencies or file-watch
 * dependencies that refer to the step. Errors land in the caller's list in the order the checks
 * were called, and the list is serialized under the key "errors".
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
    /// StepValidate class
    /// </summary>
    [Serializable]
    public class StepValidate : Validate
    {
        /// <summary>
        /// Every check reuses this field and each helper call overwrites it, so it is read only
        /// right after a failing call.
        /// </summary>
        string message; // validate error message text
        /// <summary>
        /// Restores only the errors list; the message text is not read back.
        /// </summary>
        public           StepValidate( SerializationInfo info, StreamingContext context ) // ISerializable deserialization constructor
        {
            this.errors = (System.Collections.ArrayList)info.GetValue( "errors", typeof( System.Collections.ArrayList ) );
        }
        //ISerializable member
        public override void GetObjectData( SerializationInfo info, StreamingContext context ) 
        {
             // Written under the same key the deserialization constructor reads, so the two must
             // change together.
             info.AddValue( "errors", this.errors );
             base.GetObjectData( info, context );
        }
        // Constructor
        internal StepValidate( ArrayList errors )
        {
            // Keeps a reference to the caller's list, so every addition here shows up in that list
            // directly.
            this.errors = errors;
        }
        /// <summary>
        /// CheckName method
        /// </summary>
        /// <param name="name">string</param>
        internal void CheckName( string name )
        {
            // Checks the name with a size of 32; on failure, the text the helper left in message
            // is appended.
            if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( name, 32, "Name", ref message ) )
            {
                this.errors.Add( message );
            }
        }
        /// <summary>
        /// CheckRename method
        /// </summary>
        /// <param name="newName">string</param>
        internal void CheckRename( string newName )
        {
            if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( newName, 32, "New Name", ref message ) )
            {
                this.errors.Add( message );
            }
        }
        /// <summary>
        /// CheckDescription method
        /// </summary>
        /// <param name="description">string</param>
        internal void CheckDescription(string description)
        {
            // Description uses a size of 64, not the 32 used for the name fields.
            if (!AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName(description, 64, "Description", ref message))
            {
                this.errors.Add(message);
            }
        }
        /// <summary>
        /// CheckAppName method
        /// </summary>
        /// <param name="appName">string</param>
        internal void CheckAppName( string appName )
        {
            if ( !AlneNo.SmartBatch.Util.ValidateField.CheckSizeAndName( appName, 32, "Application Name", ref message ) )
            {
                this.errors.Add( message );
            }
        }
        /// <summary>
        /// CheckComputerGroup method
        /// </summary>
        /// <param name="computerGroup">string</param>
        internal void CheckComputerGroup( string computerGroup )
        {
            // A null computer group is skipped entirely; any other value goes to the not-required
            // check with size 32.
            if ( computerGroup != null && 
                 !AlneNo.SmartBatch.Util.ValidateField.CheckSizeNotRequired( computerGroup, 32, "Computer Group", ref message )  )
            {
                this.errors.Add( message );
            }
        }
        /// <summary>
        /// CheckParamList method
        /// </summary>
        /// <param name="paramList">string</param>
        internal void CheckParamList( string paramList )
        {
            if ( paramList != null && 
                 !AlneNo.SmartBatch.Util.ValidateField.CheckSizeNotRequired( paramList, 32, "Parameter List", ref message )  )
            {
                this.errors.Add( message );
            }
        }
        /// <summary>
        /// CheckScheduleName method
        /// </summary>
        /// <param name="sd">StepData</param>
        internal void CheckScheduleName( StepData sd )
        {
            // Reading SchedName throws if sd is null; a null SchedName is skipped without a check.
            if ( sd.SchedName != null && 
                 !AlneNo.SmartBatch.Util.ValidateField.CheckSizeNotRequired( sd.SchedName, 32, "Schedule Name", ref message )  )
            {
                this.errors.Add( message );
                return;
            }
        }
        /// <summary>
        /// CheckOperations method
        /// </summary>
        /// <param name="stepOperations">SortedList</param>
        internal void CheckOperations( SortedList stepOperations )
        {
            // Count is read directly, so a null list throws; only the count is checked, not the
            // entries.
            if ( !AlneNo.SmartBatch.Util.ValidateField.MustHaveItems( stepOperations.Count, "Step", "Operation", ref message ) )
            {
                this.errors.Add( message );
            }
        }
        /// <summary>
        /// CheckExistsInJob method
        /// </summary>
        /// <param name="stepData">StepData</param>
        internal void CheckExistsInJob( StepData stepData )
        {
            // Any non-null result is taken as a job name and reported with message 146 together
            // with the step name; null adds nothing.
            string jobName = StepReader.ReadExistsInJob( stepData );

            if ( jobName != null )
            {
                this.errors.Add( Util.Msg.GetMsg( 146, stepData.Name, jobName ) );
            }
        }
        /// <summary>
        /// CheckExistsInDepend method
        /// </summary>
        /// <param name="stepData">StepData</param>
        internal void CheckExistsInDepend( StepData stepData )
        {
            // Same pattern as the job check, using message 148 and the returned dependency name.
            string dependName = StepReader.ReadExistsInDepend( stepData );
            if ( dependName != null )
            {
                this.errors.Add( AlneNo.SmartBatch.Util.Msg.GetMsg( 148, stepData.Name, dependName ) );
            }
        }

        /// <summary>
        /// Reports at most one error: the first file-watch dependency on this application's steps
        /// whose object name equals the step's name.
        /// </summary>
        internal void CheckFSWDependency(StepData sd)
        {
            if ( sd.SchedName != null &&
                 sd.SchedName.Trim().Length != 0 &&
                 sd.SchedName != "<none>" )
            {
                Dependency   dependency = new Dependency();
                DependencyData dependencyData;

                // Loads the file-watch dependencies of step objects for the step's application;
                // enumeration follows the SortedList key order.
                SortedList dependencies = dependency.DependencyByType( sd.AppName, DependencyTypes.FileWatch, ObjectTypes.Step.ToString() );
                dependencyData = null;

                foreach ( DictionaryEntry item in dependencies )
                {
                    dependencyData = (DependencyData)item.Value;
                    // String == is ordinal and case-sensitive, so "Load" and "load" do not match.
                    if ( dependencyData.ObjectName == sd.Name )
                    {
                        this.errors.Add( AlneNo.SmartBatch.Util.Msg.GetMsg( 152, sd.Name, dependencyData.Name ) );
                        // Stops at the first match in key order, so several matching dependencies
                        // still yield a single message.
                        break;
                    }
                }
            }
        }
    }
}
