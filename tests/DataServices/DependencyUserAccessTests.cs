/*
 * Tests the dependency, user object access and user profile data services, each through one write,
 * read, update and delete round. A second add with the same key throws ApplicationException. The
 * access and job lists are then checked as seen by the user "ann", all under a unique application
 * name.
 */
using System;
using System.Collections;
using System.IO;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class DependencyUserAccessTests
	{
		[Fact]
		public void DependencyIsWrittenReadAndFoundByItsObject()
		{
			string appName = Db.Unique("App");
			DependencyData dd = new DependencyData { AppName = appName, Name = "files", ObjectName = "Nightly", ObjectType = "Job", DependencyType = DependencyTypes.FileWatch, DirName = "/tmp", DirFilter = NotifyFilters.FileName | NotifyFilters.Size, FileCreated = true, Enabled = true };
			DependencyWriter.Write(dd, true);
			// Passing true asks for an insert, so the same name a second time fails. Passing
			// false, below, updates the row in place.
			Assert.Throws<ApplicationException>(() => DependencyWriter.Write(dd, true));
			dd.TimeoutMinutes = 5;
			DependencyWriter.Write(dd, false);

			DependencyData read = DependencyReader.ReadDependencyRow(appName, "files");
			Assert.Equal(DependencyTypes.FileWatch, read.DependencyType);
			// Combined NotifyFilters flags come back intact.
			Assert.Equal(NotifyFilters.FileName | NotifyFilters.Size, read.DirFilter);
			Assert.Equal(5, read.TimeoutMinutes);
			// Gives the name of the dependency whose object is the job, and null once that
			// dependency is deleted.
			Assert.Equal("files", JobReader.ReadExistsInDepend(new JobData { AppName = appName, Name = "Nightly" }));

			DependencyWriter.Delete(dd);
			Assert.Null(JobReader.ReadExistsInDepend(new JobData { AppName = appName, Name = "Nightly" }));
		}

		[Fact]
		public void UserObjectAccessAndProfileAreKeptPerUser()
		{
			string appName = Db.Unique("App");
			UserObjectAccessData logs = new UserObjectAccessData { AppName = appName, DomainName = "dom", UserName = "ann", ObjectType = ObjectTypes.Location, ObjectName = "/var/log", Match = ".*" };
			UserObjectAccessWriter.Write(logs, true);
			UserObjectAccessWriter.Write(new UserObjectAccessData { AppName = appName, DomainName = "dom", UserName = "ann", ObjectType = ObjectTypes.Location, ObjectName = "/srv" }, true);
			// The key includes the object name, so adding /var/log again fails while /srv was
			// accepted.
			Assert.Throws<ApplicationException>(() => UserObjectAccessWriter.Write(logs, true));
			UserObjectAccessListManager access = UserObjectAccessListManager.Instance(appName);
			Assert.Equal(2, access.UserObjectAccessByType(appName, "ann", "Location").Count);
			// OriginalName holds the old object name and ObjectName the new one. The update with
			// false renames the row, and the exact lookup by the new name finds it with Match
			// unchanged.
			logs.OriginalName = logs.ObjectName;
			logs.ObjectName = "/var/log/batch";
			UserObjectAccessWriter.Write(logs, false);
			Assert.Equal(".*", access.UserObjectAccessExact(appName, "dom", "ann", ObjectTypes.Location, "/var/log/batch").Match);
			// With no ObjectName set, this delete removes every Location row of ann, both the
			// renamed one and /srv.
			UserObjectAccessWriter.Delete(new UserObjectAccessData { AppName = appName, DomainName = "dom", UserName = "ann", ObjectType = ObjectTypes.Location });
			Assert.Empty(access.UserObjectAccessListAll(appName, "dom", "ann"));

			UserObjectAccessData owned = new UserObjectAccessData { AppName = appName, UserName = "ann", ObjectType = ObjectTypes.Job, ObjectName = "Nightly" };
			UserObjectAccessWriter.WriteUserObject(owned);
			JobData jd = JobStepOperationTests.Job(appName, "Nightly");
			JobWriter.Write(jd, true);
			JobWriter.Write(JobStepOperationTests.Job(appName, "Other"), true);
			// Only the job that ann was granted appears in her job list, keyed by application name
			// plus job name, and Other is left out.
			Assert.Equal(new object[] { appName + "Nightly" }, new ArrayList(JobListManager.Instance(appName, "ann").JobList.Keys).ToArray());
			UserObjectAccessWriter.DeleteUserObjectObject(owned);
			Assert.Empty(JobListManager.Instance(appName, "ann").JobList);

			UserProfileWriter.Write(new UserProfileData { AppName = appName, DomainName = "dom", Account = "ann", AccountType = AccountTypes.User, ForeColor = 255 }, true);
			UserProfileWriter.Write(new UserProfileData { AppName = appName, DomainName = "dom", Account = "ops", AccountType = AccountTypes.Group }, true);
			Assert.Equal(255, UserProfileReader.ReadExactType(appName, "dom", "ann", AccountTypes.User).ForeColor);
			// The profile is looked up by account type too, so ann as a Group finds nothing.
			Assert.Null(UserProfileReader.ReadExactType(appName, "dom", "ann", AccountTypes.Group));
			Assert.Equal(2, UserProfileListManager.Instance().Items(appName).Count);
			Assert.Single(UserProfileListManager.Instance().Items(appName, AccountTypes.Group));
		}
	}
}
