/*
 * Exposes user object access records to remote callers. Every public method first calls
 * Authorize.CheckSecurity with the roles it allows. Reads go to the UserObjectAccessListManager
 * instance for the given application, and writes go to UserObjectAccessWriter. GetFilesForUser
 * turns the "Location" entries of the user and of "<all>" into a numbered list of matching files
 * on disk. Add, Update and Delete taking IData first run Validate or DeleteValidate, which use the
 * instance's errors list and fill in ModUser from the current principal before anything is
 * written.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Collections;
using System.Runtime.Remoting.Lifetime;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using System.IO;
using System.Text.RegularExpressions;

namespace AlneNo.SmartBatch.Facade
{
    public class UserObjectAccess : MarshalByRefObject, IUserObjectAccess
    {
        // Services
        #region Services
        ArrayList errors = new ArrayList();
        /// <summary>
        /// Returning null gives the remoted instance an infinite lease, so remoting never
        /// disconnects it because a lease ran out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        /// <summary>
        /// Item method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="domainName">string</param>
        /// <param name="user">string</param>
        /// <param name="objectType">ObjectTypes</param>
        /// <param name="objectName">string</param>
        /// <returns>UserObjectAccessData</returns>
        public UserObjectAccessData Item( string appName, string domainName, string user, ObjectTypes objectType, string objectName )
        {
            Authorize.CheckSecurity( Roles.All );
            // Looks up the one record keyed by all five values; whatever the manager returns is
            // passed back unchanged.
            return UserObjectAccessListManager.Instance( appName ).UserObjectAccessExact( appName, domainName, user, objectType, objectName );
        }
        /// <summary>
        /// AddToList method
        /// </summary>
        /// <param name="objList">SortedList</param>
        /// <param name="list">SortedList</param>
        /// <param name="i">integer</param>
        private void AddToList( SortedList objList, SortedList list, ref int i )
        {
            // A null or empty list adds nothing and leaves i unchanged.
            if ( objList != null && objList.Count > 0 )
            {
                foreach ( DictionaryEntry item in objList )
                {
                    UserObjectAccessData uoac = (UserObjectAccessData)item.Value;
                    string[] fileList;
                    // When ObjectName is an existing directory, only its top-level files are
                    // taken; otherwise ObjectName is treated as the path of a single file.
                    if ( Directory.Exists( uoac.ObjectName ) )
                    {
                        fileList = Directory.GetFiles( uoac.ObjectName );
                    }
                    else
                    {
                        fileList = new string[1];
                        fileList[0] = uoac.ObjectName;
                    }
                    FileReference[] files = new FileReference[fileList.Length];
                    for ( int idx = 0; idx < fileList.Length; idx++)
                    {
                        // Paths that are not existing files are skipped, so a missing file or a
                        // subdirectory never reaches the match test.
                        if ( File.Exists( fileList[idx] ) )
                        {
                            // A path is kept when it equals Match exactly or when Match, used as a
                            // regular expression, finds it; for example Match "\.csv$" keeps
                            // "in\a.csv" and drops "in\a.txt".
                            if ( fileList[idx] == uoac.Match || Regex.IsMatch( fileList[idx], uoac.Match ) )
                            {
                                FileInfo fi = new FileInfo( fileList[idx] );
                                // The key is the running counter as a string, and SortedList
                                // orders keys as strings, so "10" comes before "2". Because i is
                                // passed by ref and keeps counting across calls, keys stay unique
                                // and SortedList.Add does not throw on a duplicate.
                                list.Add( i.ToString(), new FileReference( "file", fileList[idx], fi.LastWriteTime ) );
                                i++;
                            }
                        }
                    }
                }
            }
        }

        private SortedList GetMatchingFilesForUser( string appName, string domainName, string user )
        {
            // One counter serves both passes, so the "<all>" entries are numbered after the user's
            // own entries.
            int i = 0;
            // The first pass covers the "Location" entries stored for this user name.
            SortedList objList = UserObjectAccessListManager.Instance( appName ).UserObjectAccessByType( appName, user, "Location" );
            SortedList list = new SortedList();
            AddToList( objList, list, ref i );

            // add all
            objList = UserObjectAccessListManager.Instance(appName).UserObjectAccessByType( appName, "<all>", "Location" );
            // The second pass appends the entries stored for "<all>". A file matched by both
            // passes appears twice, under two different keys.
            AddToList( objList, list, ref i );

            return list;
        }
        /// <summary>
        /// GetFilesForUser method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="domainName">string</param>
        /// <param name="user">string</param>
        /// <returns>SortedList</returns>
        public SortedList GetFilesForUser( string appName, string domainName, string user )
        {
            // Only these four roles may list files; the other readers in this class accept
            // Roles.All.
            Authorize.CheckSecurity( new string[] {Roles.Administrators, Roles.EndUser, Roles.EndUserViewOnly, Roles.Operators} );
            return GetMatchingFilesForUser( appName, domainName, user );
        }

        /// <summary>
        /// Items method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="domainName">string</param>
        /// <param name="user">string</param>
        /// <returns>SortedList</returns>
        public SortedList Items( string appName, string domainName, string user )
        {
            Authorize.CheckSecurity( Roles.All );
            // Returns every access record for the application, domain and user as the manager
            // builds them.
            return UserObjectAccessListManager.Instance( appName ).UserObjectAccessListAll( appName, domainName, user );
        }
        /// <summary>
        /// ItemsByType method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="domainName">string</param>
        /// <param name="user">string</param>
        /// <param name="objectType">string</param>
        /// <returns>SortedList</returns>
        public SortedList ItemsByType( string appName, string domainName, string user, string objectType )
        {
            Authorize.CheckSecurity( Roles.All );
            // The object type is passed as a string here, while Item takes the ObjectTypes enum.
            return UserObjectAccessListManager.Instance( appName ).UserObjectAccessByType( appName, user, objectType );
        }
        /// <summary>
        /// Add method
        /// </summary>
        /// <param name="list">ArrayList</param>
        public void Add( ArrayList list )
        {
            // Bulk add is limited to administrators.
            Authorize.CheckSecurity( new string[] { Roles.Administrators } );

            if ( list == null || list.Count == 0 )
            {
                // A null or empty list is rejected before any write, so nothing is stored.
                throw new ArgumentException( "UserObjectAccessData cannot be null or empty." );
            }

            // Each element is cast before it is written. An element of another type throws
            // InvalidCastException, and the elements before it stay written.
            for ( int i=0; i<list.Count; i++ )
            {
                // The writer is called with true here and in Add(IData), and with false in Update.
                UserObjectAccessWriter.Write( (UserObjectAccessData)list[i], true );
            }
        }
        /// <summary>
        /// Delete method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="objectType">ObjectTypes</param>
        /// <param name="domainName">string</param>
        /// <param name="user">string</param>
        public void Delete( string appName, ObjectTypes objectType, string domainName, string user )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators } );
            // Only AppName, DomainName, UserName and ObjectType are set, so
            // UserObjectAccessWriter.Delete works from these fields alone; ObjectName and ModUser
            // stay unset.
            UserObjectAccessData uoaData = new UserObjectAccessData();
            uoaData.AppName = appName;
            uoaData.DomainName = domainName;
            uoaData.UserName = user;
            uoaData.ObjectType = objectType;

            UserObjectAccessWriter.Delete( uoaData );
        }
        /// <summary>
        /// AddUserObjectObject
        /// </summary>
        /// <param name="userObjectAccessData"></param>
        public void AddUserObjectObject( UserObjectAccessData userObjectAccessData )
        {
            // End users may also add their own object entries, not only administrators.
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.EndUser } ); 
            UserObjectAccessWriter.WriteUserObject( userObjectAccessData );
        }
        /// <summary>
        /// DeleteUserObjectObject
        /// </summary>
        /// <param name="userObjectAccessData"></param>
        public void DeleteUserObjectObject( UserObjectAccessData userObjectAccessData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.EndUser } ); 
            UserObjectAccessWriter.DeleteUserObjectObject( userObjectAccessData );
         }
        #endregion
        // IDisposable
        #region IDisposable Members
        /// <summary>
        /// Release the memory
        /// </summary>
        public void Dispose()
        {
            // Dispose(bool) does nothing, so this call only takes the instance off the
            // finalization queue.
            Dispose( true );
            GC.SuppressFinalize( this );// remove this instance from the finalization queue
        }
        /// <summary>
        /// Release the memory
        /// </summary>
        /// <param name="disposing">bool</param>
        protected virtual void Dispose( bool disposing )
        {
        }
        #endregion
        // Validate
        #region Validate
        /// <summary>
        /// CheckUser method
        /// </summary>
        /// <param name="userObjectAccessData">UserObjectAccessData</param>
        private void CheckUser( UserObjectAccessData userObjectAccessData )
        {
            // ModUser is filled in only when it is null or empty, from the name of the current
            // thread principal. The cast throws InvalidCastException when that principal is not a
            // GenericPrincipal.
            if ( userObjectAccessData.ModUser == null || userObjectAccessData.ModUser.Length == 0 )
            {
                GenericPrincipal gp = (GenericPrincipal)Thread.CurrentPrincipal;
                userObjectAccessData.ModUser = gp.Identity.Name;
            }
        }
        public void Add( IData userObjectAccessData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            // Validate throws Validation when a check fails, so an invalid record is never passed
            // to the writer.
            this.Validate( (UserObjectAccessData) userObjectAccessData );
            UserObjectAccessWriter.Write( (UserObjectAccessData)userObjectAccessData, true );
        }
        public void Delete( IData userObjectAccessData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            UserObjectAccessData uoaData = (UserObjectAccessData)userObjectAccessData;
            // DeleteValidate checks AppName and stamps ModUser before the writer deletes.
            this.DeleteValidate( uoaData );
            UserObjectAccessWriter.Delete( uoaData );
        }
        public void Update( IData userObjectAccessData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            UserObjectAccessData uoaData = (UserObjectAccessData)userObjectAccessData;
            // Runs the same checks as Add before the writer is called with false.
            this.Validate( uoaData );
            // Write the UserObjectAccess object
            UserObjectAccessWriter.Write( uoaData, false );
        }
        private void DeleteValidate(UserObjectAccessData userObjectAccess)
        {
            // The validator is built on the instance's errors list, which is shared by every call
            // on this instance. The count is read from val.errors, and the exception carries the
            // errors field.
            UserObjectAccessValidate val = new UserObjectAccessValidate( errors );
            val.errors.Clear();
            val.CheckAppName( userObjectAccess.AppName );

            if ( val.errors.Count != 0 )
            {
                throw new Validation( errors );
            }

            this.CheckUser( userObjectAccess );
       }
        /// <summary>
        /// Validate method
        /// </summary>
        /// <param name="userObjectAccess">UserObjectAccessData</param>
        private void Validate( UserObjectAccessData userObjectAccess )
        {
            // Validate
            errors.Clear();
            // Only AppName is checked; the other fields reach the writer without a check.
            UserObjectAccessValidate val = new UserObjectAccessValidate( errors );
            val.CheckAppName( userObjectAccess.AppName );

           if ( val.errors.Count != 0 )
           {
               throw new Validation( errors );
           }

           // ModUser is stamped only after validation has passed.
           this.CheckUser( userObjectAccess );
       }
        #endregion
        /// <summary>
        /// destructor
        /// </summary>
        ~UserObjectAccess()
        {
            // The finalizer calls Dispose(false), which has no work to do in this class.
            Dispose( false );
        }
    }
}
