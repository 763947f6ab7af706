namespace AlneNo.SmartBatch.WebAdmin
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using AlneNo.SmartBatch.Util;


	/// <summary>
	/// Summary description for Global.
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// The constructor wires Error to Global_Error, which does nothing. Errors are handled by
		/// Application_Error, which ASP.NET binds by its name.
		/// </summary>
		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{
			// Remoting is configured from web.config once, at application start. A failure is only
			// traced, and the application keeps running without that configuration.
			string configPath = "";
			try
			{
				// Get the path to the configuration file, and configure the remoting.
				configPath = System.IO.Path.Combine(Server.MapPath(""), "web.config");
				System.Runtime.Remoting.RemotingConfiguration.Configure(configPath, false);
			}
			catch(Exception ex)
			{
				MyTrace.WriteLineErrorEx(ex.Message, ex);
			}
		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{

		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
        
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}
		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{
            try{
                // Passing true keeps the form and query string available to the error page.
                Server.Transfer("~/ErrorPage.aspx",true);
            }catch(Exception ex){
                // Any exception raised by the transfer is caught here and only written to the
                // console.
                Console.WriteLine(ex.Message);
            }
		}

		protected void Session_End(Object sender, EventArgs e)
		{
		}

		protected void Application_End(Object sender, EventArgs e)
		{
           
		}
			
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Error += new System.EventHandler(this.Global_Error);
		}
		#endregion

		private void Global_Error(object sender, System.EventArgs e)
		{
		
		}
	}
}
