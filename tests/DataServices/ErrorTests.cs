/*
 * Checks that the data service writers refuse a second add of the same name with the message
 * "<name> already exists.". It also checks how each reader answers for a row that does not exist:
 * some return null, and others return an object whose name is blank.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class ErrorTests
	{
		/// <summary>
		/// The first call must succeed, since any exception there fails the test before the
		/// duplicate check.
		/// </summary>
		static void AssertAddedTwiceFails(string name, Action add)
		{
			add();
			ApplicationException twice = Assert.Throws<ApplicationException>(add);
			Assert.Equal(name + " already exists.", twice.Message);
		}

		[Fact]
		public void AddingANameThatExistsFails()
		{
			string appName = Db.Unique("App");
			AlertData alert = new AlertData();
			alert.AppName = appName;
			alert.Name = alert.OriginalName = "Night";
			AssertAddedTwiceFails("Night", () => AlertWriter.Write(alert, true));

			ParamData param = new ParamData();
			param.AppName = appName;
			param.Name = "Days";
			AssertAddedTwiceFails("Days", () => ParamWriter.Write(param, true));

			ParamGroupData group = new ParamGroupData();
			group.AppName = appName;
			group.Name = "Nightly";
			AssertAddedTwiceFails("Nightly", () => ParamGroupWriter.Write(group, true));

			ComputerGroupData computers = new ComputerGroupData();
			computers.AppName = appName;
			computers.Name = "Farm";
			AssertAddedTwiceFails("Farm", () => ComputerGroupWriter.Write(computers, true));

			UserRoleData role = new UserRoleData();
			role.DomainName = "dom";
			role.UserName = Db.Unique("u");
			role.RoleName = "Operators";
			// The role has no AppName, so it is kept apart from other runs by a unique user name
			// and deleted afterwards.
			AssertAddedTwiceFails(role.UserName, () => UserRoleWriter.Write(role, true));
			UserRoleWriter.Delete(role);

			UserProfileData profile = new UserProfileData();
			profile.AppName = appName;
			profile.DomainName = "dom";
			profile.Account = "ann";
			AssertAddedTwiceFails("ann", () => UserProfileWriter.Write(profile, true));
		}

		[Fact]
		public void MissingRowsReadAsTheReadersSay()
		{
			string appName = Db.Unique("App");
			Assert.Null(ParamReader.ReadRow(appName, "none"));
			Assert.Null(ComputerGroupListManager.ReadRow(appName, "none"));
			Assert.Null(ArchiveReader.ReadArchive(appName));
			Assert.Null(OperationReader.ReadWithSchedule(appName, "none"));
			// These readers never return null for a missing row. Callers must test the returned
			// name or object name instead.
			Assert.Equal("", OperationReader.ReadRow(appName, "none").Name);
			Assert.Equal("", DependencyReader.ReadDependencyRow(appName, "none").Name);
			Assert.Equal("", ParamGroupReader.ReadRow(appName, "none").Name);
			Assert.Equal("", RunbookReader.ReadRunbook(appName, "none", "Operation", "none").ObjectName);
			Assert.Null(AlertListManager.Instance(appName).Item(appName, "none"));
			Assert.Null(ApplicationListManager.Instance().Item(appName));
		}
	}
}
