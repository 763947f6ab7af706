// Stand-in for the Windows messenger service ("net send"), which Linux does not have.
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Notify
{
	/// <summary>
	/// Messenger messages to operators: each is listed in the status window with the operator's
	/// location, where Windows' messenger service would have shown it.
	/// </summary>
	public class Messenger
	{
		private static FrmNotifyStatus parentForm = null;

		public static FrmNotifyStatus ParentForm
		{
			get { return parentForm; }
			set { parentForm = value; }
		}

		public static void Send(ArrayList operators, string fromLocation, string msg)
		{
			foreach (OperatorData od in operators)
			{
				parentForm.AddToStatus(string.Format("Messenger message from {0} to {1}: {2}", fromLocation, od.Location, msg));
			}
		}
	}
}
