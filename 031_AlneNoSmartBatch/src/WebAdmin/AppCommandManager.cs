using System.Collections;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// The pages that the launch pad sends a selected object to.
	/// </summary>
	public class AppCommandManager
	{
		public static ArrayList GetSubmitWizardPages()
		{
			ArrayList pages = new ArrayList();
			pages.Add("~/WFrmSubmitWizard.aspx");
			return pages;
		}
	}
}
