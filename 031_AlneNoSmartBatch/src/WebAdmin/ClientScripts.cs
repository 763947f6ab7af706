namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Scripts that pages register with the browser.
	/// </summary>
	public class ClientScripts
	{
		/// <summary>
		/// Asks the user to confirm before the button submits the page.
		/// </summary>
		public static string PromptUserOnSubmit(string buttonId, string message)
		{
			return "<script type=\"text/javascript\">window.onload = function() { var button = document.getElementById('" + buttonId +
				"'); if (button) button.onclick = function() { return confirm('" + message.Replace("'", "\\'") + "'); }; };</script>";
		}
	}
}
