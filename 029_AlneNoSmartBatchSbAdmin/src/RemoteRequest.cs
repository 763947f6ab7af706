using System;
using System.Text;
using System.Windows.Forms;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Reaches the Executive Server's facades and reports what they refuse.
    /// </summary>
    internal class RemoteRequest
    {
        private static RemoteRequest remoteRequest;

        private RemoteRequest()
        {
        }

        public static RemoteRequest Instance()
        {
            if (remoteRequest == null)
            {
                remoteRequest = new RemoteRequest();
            }

            return remoteRequest;
        }

        public IFacade GetFacadeObject(string url)
        {
            // Returns a proxy only; no server call happens until a member is used.
            return (IFacade)Activator.GetObject(typeof(IFacade), Remote.Url(url));
        }

        /// <summary>
        /// Shows the validation errors of a refused change, the connection message when the server
        /// cannot be reached, or the error's text, and logs it. name is the object concerned.
        /// </summary>
        public static void ProcessError(string name, Exception e)
        {
            string msg;
            if (e is IValidation && ((IValidation)e).Errors != null)
            {
                StringBuilder sb = new StringBuilder(Msg.GetMsg(129));
                foreach (object error in ((IValidation)e).Errors)
                    sb.Append(Environment.NewLine).Append(error);
                msg = sb.ToString();
            }
            else if (e is System.Runtime.Remoting.RemotingException || e is System.Net.Sockets.SocketException)
                msg = Msg.GetMsg(1020);
            else
                msg = Msg.GetMsg(128, e.Message);

            MyTrace.WriteLineErrorEx(name + ": " + msg, e);
            MessageBox.Show(msg, Application.ProductName + " - " + name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
