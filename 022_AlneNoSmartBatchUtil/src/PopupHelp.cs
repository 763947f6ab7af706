/*
 * Looks up popup help strings by key from the resource "AlneNo.Common.Util.PopupHelp" in this
 * class's assembly, through one shared ResourceManager.
 */
using System.Resources;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// Summary description for PopupHelp.
	/// </summary>
	public class PopupHelp
	{
		private static System.Resources.ResourceManager rm;

		static PopupHelp()
		{
			// The instance exists only to reach the assembly through GetType.
			PopupHelp temp = new PopupHelp();
			rm =  new ResourceManager("AlneNo.Common.Util.PopupHelp", temp.GetType().Assembly);
		}

		public static string GetHelp(string popupHelpKey) {
			return rm.GetString(popupHelpKey);
		}

    
	} // end PopupHelp
}
