/*
 * Round trips parameters, parameter groups and computer groups through their writers, readers and
 * list managers. The boolean passed to Write is true for the first insert of a row and false for
 * an update of the same key. Group members are kept in their own rows, so changing a membership is
 * done as a delete of the group's member rows followed by a write of the current member
 * collection. Cleanup is confirmed by counting the remaining rows with Db.Count.
 */
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class ParameterComputerTests
	{
		/// <summary>
		/// Every parameter made here is typed Number; callers that only need a lookup key pass an
		/// empty value.
		/// </summary>
		static ParamData Param(string appName, string name, string value)
		{
			ParamData param = new ParamData();
			param.AppName = appName;
			param.Name = name;
			param.ParamValue = value;
			param.ParamType = ParamTypes.Number;
			return param;
		}

		[Fact]
		public void ParameterIsAddedUpdatedListedAndDeleted()
		{
			string appName = Db.Unique("App");
			ParamWriter.Write(Param(appName, "Days", "7"), true);
			ParamData read = ParamReader.ReadRow(appName, "Days");
			Assert.Equal("7", read.ParamValue);
			Assert.Equal(ParamTypes.Number, read.ParamType);

			// Same application and name as the insert, so false updates the existing row and the
			// list then shows "30".
			ParamWriter.Write(Param(appName, "Days", "30"), false);
			Assert.Equal("30", ParamListManager.Instance(appName).Item(appName, "Days").ParamValue);

			// The object read earlier carries the same key, so it is enough to identify the row to
			// remove.
			ParamWriter.Delete(read);
			Assert.Null(ParamReader.ReadRow(appName, "Days"));
			Assert.Empty(ParamListManager.Instance(appName).ParamList);
		}

		[Fact]
		public void ParameterGroupHoldsItsParameters()
		{
			string appName = Db.Unique("App");
			ParamWriter.Write(Param(appName, "Days", "7"), true);
			ParamWriter.Write(Param(appName, "Path", "/tmp"), true);

			ParamGroupData group = new ParamGroupData();
			group.AppName = appName;
			group.Name = "Nightly";
			group.Description = "night run";
			// The member list is keyed by parameter name, in the form the member writer takes.
			group.ParamGroupParams = Members(appName, "Nightly", "Days", "Path");
			ParamGroupWriter.Write(group, true);
			// The members are cleared before being written, so the rows afterwards match the
			// collection exactly; on a first save there is nothing to clear.
			ParamGroupParamWriter.Delete(group);
			ParamGroupParamWriter.Write(group.ParamGroupParams);

			// Group lists are keyed by application name plus group name, and each group read back
			// carries its members.
			ParamGroupData read = (ParamGroupData)ParamGroupListManager.Instance(appName, true).ParamGroupList[appName + "Nightly"];
			Assert.Equal("night run", read.Description);
			Assert.Equal(2, read.ParamGroupParams.Count);
			// ReadExistsInParamGroup returns the name of the group holding the parameter, and null
			// once no group holds it, as asserted further down.
			Assert.Equal("Nightly", ParamReader.ReadExistsInParamGroup(Param(appName, "Path", "")));

			group.Description = "late run";
			group.ParamGroupParams = Members(appName, "Nightly", "Days");
			ParamGroupWriter.Write(group, false);
			ParamGroupParamWriter.Delete(group);
			ParamGroupParamWriter.Write(group.ParamGroupParams);
			Assert.Equal("late run", ParamGroupReader.ReadRow(appName, "Nightly").Description);
			Assert.Single(ParamGroupParamReader.ReadAllParamGroupParams(appName, "Nightly"));
			Assert.Null(ParamReader.ReadExistsInParamGroup(Param(appName, "Path", "")));

			// Deleting the group row and deleting its member rows are separate calls, and both are
			// made here.
			ParamGroupWriter.Delete(group);
			ParamGroupParamWriter.Delete(group);
			Assert.Empty(ParamGroupListManager.Instance(appName, true).ParamGroupList);
			Assert.Equal(0, Db.Count("ParamGroupParam", appName));
		}

		/// <summary>
		/// SortedList.Add throws on a repeated key, so each parameter name may be given only once;
		/// each member's Name is the group name and ParamName is the parameter.
		/// </summary>
		static SortedList Members(string appName, string groupName, params string[] names)
		{
			SortedList list = new SortedList();
			foreach (string name in names)
			{
				ParamGroupParamData member = new ParamGroupParamData();
				member.AppName = appName;
				member.Name = groupName;
				member.ParamName = name;
				list.Add(name, member);
			}
			return list;
		}

		/// <summary>
		/// Makes an enabled computer entry allowing 4 operations, tied to its group by GroupName.
		/// </summary>
		static ComputerGroupComputerData Computer(string appName, string groupName, string name)
		{
			ComputerGroupComputerData computer = new ComputerGroupComputerData();
			computer.AppName = appName;
			computer.GroupName = groupName;
			computer.ComputerName = name;
			computer.Enabled = true;
			computer.MaxOperations = 4;
			return computer;
		}

		[Fact]
		public void ComputerGroupKeepsItsComputersAndTheirStatus()
		{
			string appName = Db.Unique("App");
			ComputerGroupData group = new ComputerGroupData();
			group.AppName = appName;
			group.Name = "Farm";
			group.Type = ComputerGroupType.RoundRobin;
			group.Computers = new ArrayList();
			group.Computers.Add(Computer(appName, "Farm", "alpha"));
			group.Computers.Add(Computer(appName, "Farm", "beta"));
			ComputerGroupWriter.Write(group, true);
			ComputerGroupComputerWriter.Write(group.Computers);

			ComputerGroupData read = (ComputerGroupData)ComputerGroupListManager.Instance(appName, true).ComputerGroupList[appName + "Farm"];
			Assert.Equal(ComputerGroupType.RoundRobin, read.Type);
			Assert.Equal(2, read.Computers.Count);

			// A fresh object with the same group and computer name serves as the key for Update;
			// index 1 of the group read back is expected to be beta.
			ComputerGroupComputerData status = Computer(appName, "Farm", "beta");
			status.MaxOperations = 9;
			ComputerGroupComputerWriter.Update(status);
			Assert.Equal(9, ((ComputerGroupComputerData)ComputerGroupListManager.ReadRow(appName, "Farm").Computers[1]).MaxOperations);

			group.Type = ComputerGroupType.ApplicationGrid;
			// Removing alpha and rewriting the members leaves beta as the only computer.
			group.Computers.RemoveAt(0);
			ComputerGroupWriter.Write(group, false);
			ComputerGroupComputerWriter.Delete(group);
			ComputerGroupComputerWriter.Write(group.Computers);
			read = ComputerGroupListManager.ReadRow(appName, "Farm");
			Assert.Equal(ComputerGroupType.ApplicationGrid, read.Type);
			Assert.Single(read.Computers);

			ComputerGroupWriter.Delete(group);
			ComputerGroupComputerWriter.Delete(group);
			// ReadRow returns null once the group row is gone.
			Assert.Null(ComputerGroupListManager.ReadRow(appName, "Farm"));
			Assert.Equal(0, Db.Count("ComputerGroupComputer", appName));
		}
	}
}
