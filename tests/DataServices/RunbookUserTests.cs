/*
 * Round trips archive settings, runbook notes, user roles and user profiles, and checks the role
 * test in Authorize. Each test writes a row, rewrites or reads it back, then deletes it and
 * confirms it is gone. Archive and runbook writers take no insert flag, and a second Write for the
 * same key changes the existing row. The security test swaps the thread principal and puts it back
 * in a finally block together with removing the role.
 */
using System;
using System.Security.Principal;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class RunbookUserTests
	{
		[Fact]
		public void ArchiveSettingsAreAddedUpdatedReadAndDeleted()
		{
			ArchiveData archive = new ArchiveData();
			archive.AppName = Db.Unique("App");
			archive.DriveLocation = "/srv";
			archive.DefaultPath = "archive";
			archive.DefaultRetentionDays = 30;
			ArchiveWriter.Write(archive);
			// Archive settings are keyed by application name alone, so each application has one
			// entry.
			Assert.Equal(30, ArchiveListManager.Instance(archive.AppName).Item(archive.AppName).DefaultRetentionDays);

			archive.DefaultRetentionDays = 90;
			ArchiveWriter.Write(archive);
			Assert.Equal(90, ((ArchiveData)ArchiveListManager.Instance(archive.AppName).ArchiveList[archive.AppName]).DefaultRetentionDays);

			ArchiveWriter.Delete(archive);
			Assert.Empty(ArchiveListManager.Instance(archive.AppName).ArchiveList);
		}

		[Fact]
		public void RunbookNoteIsAddedUpdatedReadAndDeleted()
		{
			RunbookData note = new RunbookData();
			note.AppName = Db.Unique("App");
			note.ObjectName = "Backup";
			note.ObjectType = "Operation";
			note.Category = "Recovery";
			// The text is longer than 65535 characters, and the read below checks that the whole
			// length survives the round trip.
			note.UserText = new string('r', 70000);
			RunbookWriter.Write(note);
			Assert.Equal(70000, RunbookReader.ReadRunbook(note.AppName, "Backup", "Operation", "Recovery").UserText.Length);
			// ReadCategories lists the categories used by the application's notes; after the
			// delete it is empty.
			Assert.Equal(new[] { "Recovery" }, RunbookReader.ReadCategories(note.AppName));

			note.UserText = "restart it";
			RunbookWriter.Write(note);
			Assert.Equal("restart it", RunbookReader.ReadRunbook(note.AppName, "Backup", "Operation", "Recovery").UserText);

			RunbookWriter.Delete(note);
			Assert.Empty(RunbookReader.ReadCategories(note.AppName));
		}

		[Fact]
		public void UserRoleIsAddedListedAndDeleted()
		{
			UserRoleData role = new UserRoleData();
			role.DomainName = "dom";
			role.UserName = Db.Unique("u");
			role.RoleName = "Operators";
			UserRoleWriter.Write(role, true);
			// Roles are keyed by domain, user and role name joined together, and the SortedList
			// indexer returns null for a missing key, as the check after the delete relies on.
			Assert.NotNull(UserRoleListManager.Instance().UserRoleList["dom" + role.UserName + "Operators"]);
			// IsInRole takes the user name without its domain.
			Assert.True(UserRoleReader.IsInRole(role.UserName, "Operators"));

			UserRoleWriter.Delete(role);
			Assert.Null(UserRoleListManager.Instance().UserRoleList["dom" + role.UserName + "Operators"]);
			Assert.False(UserRoleReader.IsInRole(role.UserName, "Operators"));
		}

		[Fact]
		public void UserProfileIsAddedUpdatedAndDeleted()
		{
			UserProfileData profile = new UserProfileData();
			profile.AppName = Db.Unique("App");
			profile.DomainName = "dom";
			profile.Account = "ann";
			profile.AccountType = AccountTypes.Group;
			profile.ForeColor = 255;
			UserProfileWriter.Write(profile, true);
			// The row is selected with Type = 1, which is how the Group account type is expected
			// to be stored.
			Assert.Equal(255, Convert.ToInt32(Db.Run("Select ForeColor From UserProfile Where AppName = @P0 And Type = 1", profile.AppName)));

			profile.ForeColor = 128;
			UserProfileWriter.Write(profile, false);
			Assert.Equal(128, Convert.ToInt32(Db.Run("Select ForeColor From UserProfile Where AppName = @P0 And Type = 1", profile.AppName)));

			UserProfileWriter.Delete(profile);
			Assert.Equal(0, Db.Count("UserProfile", profile.AppName));
		}

		[Fact]
		public void SecurityCheckAcceptsOnlyRolesHeldInTheUserRoleTable()
		{
			UserRoleData role = new UserRoleData();
			role.DomainName = "dom";
			role.UserName = Db.Unique("u");
			role.RoleName = Roles.Operators;
			UserRoleWriter.Write(role, true);
			// Authorize is refreshed after the role row is written so that it sees the new user.
			Authorize.RefreshAppUsers();
			IPrincipal saved = Thread.CurrentPrincipal;
			try
			{
				// The principal holds no roles of its own, so any access granted comes from the
				// user role table.
				Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(@"dom\" + role.UserName), new string[0]);
				// Passes because at least one of the listed roles, Operators, is held.
				Authorize.CheckSecurity(Roles.Administrators, Roles.Operators);
				// With only Administrators required and not held, an ApplicationException whose
				// message starts with "Access denied." is expected.
				ApplicationException denied = Assert.Throws<ApplicationException>(() => Authorize.CheckSecurity(Roles.Administrators));
				Assert.StartsWith("Access denied.", denied.Message);
			}
			finally
			{
				Thread.CurrentPrincipal = saved;
				UserRoleWriter.Delete(role);
			}
		}
	}
}
