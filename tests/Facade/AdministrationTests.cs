/*
 * Tests that drive the administration facades in-process. Each test adds rows under a fresh
 * application name from Db.Unique, checks what the facades keep and which validation messages they
 * raise, and removes its rows in an order the facades accept. Client.Errors expects a Validation
 * exception and returns its messages, so Assert.Equal on that array checks both how many messages
 * there are and their order. The constructor signs the thread in before every test, since xUnit
 * builds a new instance for each test method.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using Xunit;

namespace SmartBatch.Tests.Facade
{
	/// <summary>
	/// xUnit runs the classes of the "Database" collection one after another, so their rows never
	/// change under each other.
	/// </summary>
	[Collection("Database")]
	public class AdministrationTests
	{
		public AdministrationTests()
		{
			Client.SignIn();
		}

		[Fact]
		public void OperatorsOnAnAlertListStayWhileTheListNamesThem()
		{
			// Every row this test adds is keyed by this name.
			string appName = Db.Unique("App");
			Operators operators = new Operators();
			operators.Add(new OperatorData { AppName = appName, Name = "ann", NotifyByEmail = true, EmailAddress = "ann@example.org" });
			// bob asks for mail but has no address, so Add throws, and only that one message comes
			// back.
			Assert.Equal(new[] { Msg.GetMsg(1001, "EMail Address", "64") }, Client.Errors(() => operators.Add(new OperatorData { AppName = appName, Name = "bob", NotifyByEmail = true })));
			Alerts alerts = new Alerts();
			AlertData night = new AlertData { AppName = appName, Name = "night", Description = "night shift", AlertOperators = new SortedList() };
			night.AlertOperators.Add("ann", new AlertOperatorData { AppName = appName, AlertListName = "night", OperatorName = "ann" });
			// The alert list must name ann before her delete can be refused.
			alerts.Add(night);

			// Looking up the operators by list name finds only ann.
			Assert.Single(operators.Items(appName, "night"));
			Assert.Equal("ann@example.org", ((OperatorData)operators.Item(appName, "ann")).EmailAddress);
			// The refusal names both the operator and the list that holds her.
			Assert.Equal(new[] { Msg.GetMsg(150, "ann", "night") }, Client.Errors(() => operators.Delete(operators.Item(appName, "ann"))));
			// The list goes first; only then does deleting ann succeed, leaving the application
			// with no operators.
			alerts.Delete(night);
			operators.Delete(operators.Item(appName, "ann"));
			Assert.Empty(operators.Items(appName));
		}

		[Fact]
		public void ApplicationAndComputerGroupsAreKeptAndDefaultStays()
		{
			string appName = Db.Unique("App");
			ApplicationGroups applications = new ApplicationGroups();
			applications.Add(new ApplicationData { AppName = appName, Description = "tests" });
			// Contains, not Equal, because only this message is required among whatever else the
			// delete reports.
			Assert.Contains(Msg.GetMsg(179), Client.Errors(() => applications.Delete(new ApplicationData { AppName = "Default" })));

			ComputerGroups groups = new ComputerGroups();
			Assert.Equal(new[] { Msg.GetMsg(72, "Computer Group", "Computer") }, Client.Errors(() => groups.Add(new ComputerGroupData { AppName = appName, Name = "Farm", Description = "farm", Computers = new ArrayList() })));
			// An empty name adds its own message, which comes before the missing-computer one.
			Assert.Equal(new[] { Msg.GetMsg(1001, "Computer Group Name", "32"), Msg.GetMsg(72, "Computer Group", "Computer") }, Client.Errors(() => groups.Add(new ComputerGroupData { AppName = appName, Name = "", Description = "farm", Computers = new ArrayList() })));
			ComputerGroupData farm = new ComputerGroupData { AppName = appName, Name = "Farm", Description = "farm", Type = ComputerGroupType.RoundRobin, Computers = new ArrayList() };
			farm.Computers.Add(new ComputerGroupComputerData { AppName = appName, GroupName = "Farm", ComputerName = "alpha", Enabled = true, MaxOperations = 2 });
			// With one computer in it, the group is accepted.
			groups.Add(farm);
			OperationData od = Client.Operation(appName, "Copy");
			od.ComputerGroup = "Farm";
			new Operations().Add(od);
			// An operation that points at Farm blocks the group's delete.
			Assert.Equal(new[] { Msg.GetMsg(164, "Farm", "Copy") }, Client.Errors(() => groups.Delete(farm)));
			// Cleanup runs in reverse order of the references: the operation, then the group, then
			// the application.
			new Operations().Delete(od);
			groups.Delete(farm);
			Assert.Empty(groups.Items(appName));
			applications.Delete(applications.Item(appName, appName));
		}

		[Fact]
		public void NotificationsWaitForTheServerAndOneMailSettingServesEveryApplication()
		{
			string appName = Db.Unique("App");
			Notifications notifications = new Notifications();
			notifications.Add(new NotifyData { AppName = appName, AlertListName = "night", MessageAlpha = "failed", Type = NotificationType.Failed, DateTime = DateTime.Now });
			NotifyData waiting = null;
			// Items() has no application argument, so the loop picks this test's entry out of all
			// of them; if none matches, waiting stays null and the next line fails.
			foreach (NotifyData nd in notifications.Items().Values)
				if (nd.AppName == appName)
					waiting = nd;
			Assert.Equal("failed", waiting.MessageAlpha);
			notifications.Delete(waiting);
			notifications.DeleteAll(appName);
			// Db.Count reads the table directly, so it confirms the deletes reached the database.
			Assert.Equal(0, Db.Count("Notification", appName));

			NotifyConfigs configs = new NotifyConfigs();
			// The current Default setting is kept so that it can be put back at the end.
			NotifyConfigData original = configs.Item("Default");
			NotifyConfigData config = new NotifyConfigData { AppName = appName, SmtpMailServerName = "127.0.0.1", SmtpMailServerPort = "2525", SmtpSendFromAddr = "batch@example.org" };
			if (original == null)
				configs.Add(config);
			else
				configs.Update(config);
			// The call rewrote the AppName of the object passed in, so the setting is kept under
			// Default whatever group it was given for.
			Assert.Equal("Default", config.AppName);
			Assert.Null(configs.Item(appName));
			Assert.Equal("batch@example.org", configs.Item("Default").SmtpSendFromAddr);
			// Restores the state from before the test: removes the new row, or writes the old
			// values back.
			if (original == null)
				configs.Delete(config);
			else
				configs.Update(original);
		}

		[Fact]
		public void RunbooksRolesAndProfilesAreKept()
		{
			string appName = Db.Unique("App");
			Runbooks runbooks = new Runbooks();
			runbooks.Add(new RunbookData { AppName = appName, ObjectName = "Copy", ObjectType = "Operation", Category = "Restart", UserText = "run it again" });
			// A runbook is looked up by application, object name, object type and category
			// together.
			Assert.Equal("run it again", runbooks.Item(appName, "Copy", "Operation", "Restart").UserText);
			Assert.Equal(new[] { "Restart" }, runbooks.Categories(appName));

			UserRoles roles = new UserRoles();
			// The user name is the unique application name, so the role row belongs to this test
			// alone.
			roles.Add(new UserRoleData { DomainName = "dom", UserName = appName, RoleName = "SbOperators" });
			Assert.NotNull(roles.Item("dom", appName, "SbOperators"));
			roles.Delete(roles.Item("dom", appName, "SbOperators"));
			Assert.Null(roles.Item("dom", appName, "SbOperators"));

			UserProfiles profiles = new UserProfiles();
			profiles.Add(new UserProfileData { AppName = appName, DomainName = "dom", Account = "ann", AccountType = AccountTypes.User, ForeColor = 255 });
			UserProfileData ann = profiles.Item(appName, "dom", "ann", AccountTypes.User);
			ann.ForeColor = 128;
			profiles.Update(ann);
			// GetByIndex(0) finds ann because she is the application's only profile; the value
			// read back is 128, not the 255 first stored.
			Assert.Equal(128, ((UserProfileData)profiles.Items(appName, AccountTypes.User).GetByIndex(0)).ForeColor);
			profiles.Delete(ann);
			Assert.Empty(profiles.Items(appName));
		}
	}
}
