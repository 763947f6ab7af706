using System;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Configuration;
using System.Text;

namespace AlneNo.SmartBatch.Util
{
    #region Remote
	/// <summary>
	/// Assists in interacting with remote executive server via .NET Remoting technology 
	/// </summary>
	public class Remote
	{
        #region Variables

        private static string esPort;
        private static string nsPort;

        private static string esComputer;

        #endregion

        #region Constructor

        static Remote()
        {

        }

        private static string GetEsPort()
        {
            if (esPort == null)
            {
                // Get back IP and Port
                AppSettingsReader app = new AppSettingsReader();
                // Read once and cached. AppSettingsReader throws when the key is missing.
                esPort = (string)app.GetValue("EsPort", typeof(string));
            }

            return esPort;
        }

        private static string GetNsPort()
        {
            if (nsPort == null)
            {
                // Get back IP and Port
                AppSettingsReader app = new AppSettingsReader();
                nsPort = (string)app.GetValue("NsPort", typeof(string));
            }

            return nsPort;
        }


        #endregion

        #region Public properties

        public static string EsComputer
        {
            get { return esComputer; }
            set { esComputer = value; }
        }

        #endregion

        #region Public Methods



		/// <summary>
		/// Initialize remote object.
		/// </summary>
		/// <returns>None</returns>
		public static void Initialize(string port)
		{
            // Loads remoting settings from the executable's own .config file, without enabling
            // remoting security.
            RemotingConfiguration.Configure( Application.ExecutablePath + ".config", false );
        }

		/// <summary>
		/// Builds URL for accessing remote object via .NET Remoting
		/// </summary>
		/// <param name="objectName">Object name</param>
		/// <returns>URL to object</returns>
		public static string Url(string objectName, string computer, string port)
		{
            if (computer.ToLower() == "local")
                computer = "LocalHost";

            StringBuilder curl1 = new StringBuilder().Append("tcp://").Append(esComputer).Append(":").Append(GetEsPort()).Append("/").Append(objectName).Append(".tcp");
			
            StringBuilder url = new StringBuilder().Append("tcp://").Append(computer).Append(":").Append(port).Append("/").Append(objectName).Append(".tcp");

            return url.ToString();
		}

		/// <summary>
		/// Builds URL for accessing remote object via .NET Remoting assumes ES Component
		/// </summary>
		/// <param name="objectName">Object name</param>
		/// <returns>URL to object</returns>
		public static string Url(string objectName)
		{
            // Possibility that notification server could include that ES Component also
            if (esComputer == null || esComputer.Trim().ToLower() == "local")
                esComputer = "LocalHost";
			
            return "tcp://" + esComputer + ":" + GetEsPort() + "/" + objectName + ".tcp";
		}
        #endregion
	}
    #endregion

}
