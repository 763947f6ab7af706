using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using System;
using System.Collections;
using System.Collections.Generic;
using Security = AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Controls the access, viewing, adding, updating and deleting of data in the 
    /// Archive objects in the Data Tier, these objects are called from any client class or
    /// application.
    /// </summary>
    public class Archive : MarshalByRefObject, IFacade, IDisposable
    {
    
        /// <summary>
        /// Initialization of lifetime information for this object.
        /// </summary>
        /// <returns>Always return null for the lease</returns>
        /// <example>code sample: here is a link to example code <see cref="AlneNo.SmartBatch.Facade.Archive.Add"/> </example>
        public override object InitializeLifetimeService()
        {
            // Returning null gives this remoted object an infinite lease, so the remoting lease
            // manager never disconnects it while the host runs.
            return null;
        }
     
        /// <summary>
        /// List of Archive to view.
        /// </summary>
        /// <returns>Archive list</returns>

        /// <include file='doc/Archive.docs.xml' path='docs/Archive/Items[@name="itemSortedDoc"]/docs/*' />
        public SortedList Items(string appName)
        {
            // Any role may read; add, update and delete below require Administrators.
            Security.Authorize.CheckSecurity(Security.Roles.All);
            return ArchiveListManager.Instance(appName).ArchiveList;
        }
    
        /// <summary>
        /// Return a specific Archive to view.
        /// </summary>
        /// <param name="appName">Application Group with the Archive.</param>
        /// <param name="name">Name of archive.</param>
        /// <returns>The Archive</returns>
        /// <example>code sample: here is a link to example code <see cref="AlneNo.SmartBatch.Facade.Archive.Add"/> </example>
        /// <seealso cref="AlneNo.SmartBatch.Data.ArchiveData"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveListManager"/>
        /// <include file='doc/Archive.docs.xml' path='docs/Archive/Item[@name="itemDoc"]/docs/*' />
        
		public IData Item(string appName, string name)
        {
	        return Item(appName);
        }
        
		public IData Item(string appName)
        {
            Security.Authorize.CheckSecurity(Security.Roles.All);
            // The list is looked up by the application group name. The non-generic SortedList
            // indexer returns null for a missing key, so an unknown group yields null rather than
            // an exception.
            return (IData)ArchiveListManager.Instance(appName).ArchiveList[appName];
        }
 
        /// <summary>
        /// Release all resources upon garbage collection of this object.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed and unmanaged release once, then stops the finalizer from repeating
            // it.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    
        /// <summary>
        /// Release all resources upon garbage collection of this object.
        /// </summary>
        /// <param name="disposing">If set to false, only unmanaged resources are released</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    
        /// <summary>
        /// Data errors that resulted in input validation errors
        /// </summary>
        private ArrayList errors = new ArrayList();
 
        /// <summary>
        /// Add an archive.
        /// </summary>
        /// <param name="archiveData"> an archive object that has been created from the client application.</param>
        /// <example>code sample: here is a link to example code <see cref="AlneNo.SmartBatch.Facade.Archive.Add"/> </example>
        /// <seealso cref="AlneNo.SmartBatch.Data.ArchiveData"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveListManager"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveWriter"/>
        /// <include file='doc/Archive.docs.xml' path='docs/Archive/Add[@name="addDoc"]/docs/*' />

        public void Add(AlneNo.SmartBatch.Data.IData archiveData)
        {
            // Only Administrators may add. The data is written as given.
            Security.Authorize.CheckSecurity(new string[] {Security.Roles.Administrators});          
                DataServices.ArchiveWriter.Write((ArchiveData)archiveData);
       }

        /// <summary>
        /// Delete an archive and the runbook entries of its group.
        /// </summary>
        /// <param name="archiveData"> an archive object that has been created from the client application.</param>
        /// <example>code sample: here is a link to example code <see cref="AlneNo.SmartBatch.Facade.Archive.Add"/> </example>
        /// <seealso cref="AlneNo.SmartBatch.Data.ArchiveData"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveListManager"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveWriter"/>
        /// <include file='doc/Archive.docs.xml' path='docs/Archive/Delete[@name="deleteDoc"]/docs/*' />

        public void Delete(AlneNo.SmartBatch.Data.IData archiveData)
        {
	        // Authorization runs before validation, so a caller without the role gets a security
	        // failure and never sees validation messages.
	        Security.Authorize.CheckSecurity(new string[] {Security.Roles.Administrators});
	        ArchiveData  ad = (ArchiveData)archiveData;
            // Throws Validation before anything is removed, so a bad application name leaves both
            // the archive and its runbooks untouched.
            DeleteValidate((ArchiveData)archiveData);
            DataServices.ArchiveWriter.Delete((ArchiveData)archiveData);
            // Runbook entries of type "ArchiveGroup" are removed only after the archive delete
            // returns. If that delete throws, the runbooks stay. Both ObjectName and AppName carry
            // the group name.
            Runbooks rb = new Runbooks();
            RunbookData rd = new RunbookData();
            rd.ObjectName = ad.AppName;
            rd.ObjectType = "ArchiveGroup";
            rd.AppName = ad.AppName;
            rb.Delete(rd);
        }

        /// <summary>
        /// Validate and update an existing archive.
        /// </summary>
        /// <param name="archiveData"> an archive object that has been updated from the client application.</param>
        /// <exception cref="Validation"> For data validation errors</exception>
        /// <example>code sample: here is a link to example code <see cref="AlneNo.SmartBatch.Facade.Archive.Add"/> </example>
        /// <seealso cref="AlneNo.SmartBatch.Data.ArchiveData"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveListManager"/>
        /// <seealso cref="AlneNo.SmartBatch.DataServices.ArchiveWriter"/>
        /// <include file='doc/Archive.docs.xml' path='docs/Archive/Update[@name="updateDoc"]/docs/*' />

        public void Update(AlneNo.SmartBatch.Data.IData archiveData)
        {
	        Security.Authorize.CheckSecurity(new string[] {Security.Roles.Administrators});
            // Validation precedes the write, so rejected data never reaches ArchiveWriter.
            Validate((ArchiveData)archiveData);
            DataServices.ArchiveWriter.Write((ArchiveData)archiveData);
        }

        private void DeleteValidate(ArchiveData archiveData)
        {
            // The validator wraps the same ArrayList as this object's errors field. Clearing or
            // adding through agvl.errors changes the list that the Validation exception receives.
            ArchiveValidate agvl = new ArchiveValidate(errors);
            agvl.errors.Clear();
            agvl.CheckAppName(archiveData.AppName);
            if (agvl.errors.Count != 0)
            {
                throw new Validation(errors);
            }
        }

        private void Validate(ArchiveData ad)
        {
			// errors lives as long as this object and is reused by every call. Clearing it keeps
			// messages from an earlier failed call out of this result.
			errors.Clear();
            ArchiveValidate agvl = new ArchiveValidate(errors);
            agvl.CheckAppName(ad.AppName);
            agvl.CheckAppName(ad.AppName);
            if (agvl.errors.Count != 0)
            {
                throw new Validation(errors);
            }
        }
        /// <summary>
        /// Destructor which calls the Dispose method
        /// </summary>
        ~Archive()
        {
            // Passes false so only unmanaged resources are released; managed objects may already
            // be finalized.
            Dispose(false);
        }
    }
}
