using System.ComponentModel;
using System.Configuration.Install;

namespace AlneNo.SmartBatch.ExecutiveServerService
{
	/// <summary>
	/// Installer classes for installing SBExecutive Server NT Service.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : System.Configuration.Install.Installer
	{
		/// <summary>
		/// The process runs as LocalSystem, so the null user name and password are not used.
		/// </summary>
		private System.ServiceProcess.ServiceProcessInstaller ESProcessInstaller;
		private System.ServiceProcess.ServiceInstaller ESInstaller;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ProjectInstaller()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ESProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			this.ESInstaller = new System.ServiceProcess.ServiceInstaller();
			this.ESProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			this.ESProcessInstaller.Password = null;
			this.ESProcessInstaller.Username = null;
			this.ESProcessInstaller.AfterInstall +=new System.Configuration.Install.InstallEventHandler(ESProcessInstaller_AfterInstall);

			this.ESInstaller.DisplayName = "SmartBatch Executive Server";
			this.ESInstaller.ServiceName = "SbExecutiveSvr";

			this.Installers.AddRange(new System.Configuration.Install.Installer[] { this.ESProcessInstaller, this.ESInstaller });
			this.AfterInstall +=new System.Configuration.Install.InstallEventHandler(ProjectInstaller_AfterInstall);
		}
		#endregion

		/// <summary>
		/// Attached in InitializeComponent but has no body, so installation runs no extra step
		/// after the installers finish.
		/// </summary>
		private void ProjectInstaller_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
		{
		}

		private void ESProcessInstaller_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
		{
		}
	} // End of ProjectInstaller
} // End of namespace
