/*
 * Builds a flattened audit copy of a ComputerGroupData. Scalar fields are copied and the member
 * list is reduced to computer names. The fields have no initializers, so the parameterless
 * constructor leaves the strings and Computers null.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class ComputerGroupDataAudit : AuditData, IData {
		private string appName;
		private string name;
		private string newName;
		private string description;
		private ComputerGroupType type;
		private ArrayList computers;

		public ComputerGroupDataAudit() {
		}

		public ComputerGroupDataAudit(ComputerGroupData cgd) {
			this.AppName = cgd.AppName;
			this.Description = cgd.Description;
			this.ModDate = cgd.ModDate;
			this.ModUser = cgd.ModUser;
			this.NewName = cgd.NewName;
			this.Type = cgd.Type;
			this.Name = cgd.Name;

			// Always created here, so a copy built from a group has a non-null Computers list,
			// which may be empty.
			this.Computers = new ArrayList();

			if (cgd.Computers != null) {
				// The foreach casts each element, and any element that is not a
				// ComputerGroupComputerData throws InvalidCastException. For example, members
				// named A then B give the list A, B in source order.
				foreach (ComputerGroupComputerData gcd in cgd.Computers) {
					computers.Add(gcd.ComputerName);
				}
			}
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public string NewName {
			get { return newName; }
			set { newName = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public ComputerGroupType Type {
			get { return type; }
			set { type = value; }
		}

		public ArrayList Computers {
			get { return computers; }
			set { computers = value; }
		}

		public string ModUser {
			get { return modUser; }
			set { modUser = value; }
		}

		public DateTime ModDate {
			get { return modDate; }
			set { modDate = DateTimeValue.SetDateTime(value); }
		}
	}
}
