namespace AlneNo.SmartBatch.Notify
{
	using System;
	using System.IO;		// for the StreamReader class
	using System.Net;
	using System.Net.Mail;		// for the Smtp email process
	using System.Diagnostics;	// for the Process class
	using System.Collections;	// for the Arraylist class
	using System.Windows.Forms;	// for the Application class

	using AlneNo.SmartBatch.Util;	// for the various applicatuion utilities
	using AlneNo.SmartBatch.Facade;	// for the FacadeUrl enum
	using AlneNo.SmartBatch.Data;  // for the NotificationData class
	using AlneNo.SmartBatch.CommonFacade;
	using System.Text;

	/// <summary>
	/// Contains methods for sending emails via the SMTP protocol.
	/// </summary>
	public class SmtpEmail
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SmtpEmail()
		{
			
		}


		/// <summary>
		/// Determine and return the remote agent port.  If for some reason the port
		/// could not be determined return the default which is 3232.
		/// </summary>
		/// <returns></returns>
		private static int GetRaPort()
		{
		 
		  // The port is read from configuration once and cached in a static field, so later
		  // changes to RAPORT take effect only after a restart.
		  if (raPort != 0)
		    return raPort;

		  System.Configuration.AppSettingsReader appReader = new System.Configuration.AppSettingsReader();
		  raPort = (int)appReader.GetValue("RAPORT", typeof(int));

		  // A configured value of zero falls back to RAPORT_DEFAULT (3232).
		  if (raPort == 0)
		    raPort = RAPORT_DEFAULT;

		  return raPort;
		}

		/// <summary>
		/// Gets and returns the directory containing the executable.  This ensures that future
		/// file processing occurs in the same directory as the executable.  This is important
		/// as notifications will be processed concurrently and separate fiules will be monitored
		/// by the Process event model.
		/// </summary>
		/// <returns>The directory.</returns>
		private static string GetMyDir()
		{
			// Computed once per process; the empty string marks the value as not yet set.
			if (myDir == string.Empty)
			{
				myDir = System.Reflection.Assembly.GetEntryAssembly().Location;
				// Strips the file name, e.g. "C:\Apps\NS\Notify.exe" becomes "C:\Apps\NS".
				myDir = myDir.Substring(0, myDir.LastIndexOf(Path.DirectorySeparatorChar));
				
				// Downloaded log and attachment copies are written under an "Attachments" folder
				// beside the executable, created on first use.
				myDir = Path.Combine(myDir, "Attachments");
				if (!Directory.Exists(myDir))
				{
					Directory.CreateDirectory(myDir);
				}

			}


			return myDir;
		}

		/// <summary>
		/// Indicates that the computer name sent as a parameter is a local computer.
		/// This is important, as we don't want the facade system to connect to our host via
		/// RE or .NET remoting as it's pointless to do so and such communication fails when
		/// processing a single client that is not running.
		/// </summary>
		private static bool IsLocalComputer(string computerName)
		{
		  // Tests the static nd.ComputerName rather than the computerName argument, so callers get
		  // the answer for the current notification whatever they pass.
		  if (nd.ComputerName == null 
				|| nd.ComputerName.ToLower() == Environment.MachineName.ToLower() 
				|| nd.ComputerName.ToLower() == "local" 
				|| nd.ComputerName.Trim().Length == 0 
				|| nd.ComputerName == "<none>" 
				|| nd.ComputerName == "<local>")
		    return true;
		  return false;

		} // IsLocalComputer

		

		/// <summary>
		/// Called to process the specified application log file.  This file is pointed to by the
		/// NotifyData.FileName variable.
		/// </summary>
		private static void ProcessApplicationLogFile()
		{
		  IFileData iFileData = null;

		  // What we need to determine is if the NotifyData.Computername is a host on the
		  // network or our local machine.  If it is a network host we will want to call
		  // the iFileData system and pass the computer name in to retrieve the history
		  // data for that host.  Otherwise we just need to make sure that the remote
		  // host is actually our host and in neither case is this true, we keep the default.
		  if (IsLocalComputer(nd.ComputerName))
		  {
		    // A local machine uses the default facade URL; any other host is reached on the remote
		    // agent port.
		    iFileData = (IFileData)Activator.GetObject(typeof(IFileData),
		      Remote.Url(FacadeUrl.FileData.ToString()));
		  }
		  else
		  {
		    iFileData = (IFileData)Activator.GetObject(typeof(IFileData),
		      Remote.Url(FacadeUrl.FileData.ToString(), 
			    nd.ComputerName, GetRaPort().ToString()));
		  }


		  HistoryData    iHistoryData = new HistoryData();
		  iHistoryData.Computer  = nd.ComputerName;
		  iHistoryData.AppName   = nd.AppName;
		  iHistoryData.OutputFile = nd.FileName;


		  FileStream fs = null;
		  
		  FileUtil fileUtil = null;
		  try
		  {
		    fileUtil = new FileUtil();
		    // Cleared first so a failure before the path is built still leaves an empty name in
		    // the error text, not the previous call's name.
		    appLogFileName = string.Empty;
			  

		    // Only the file name part is kept, e.g. "D:\Logs\opp.log" becomes "<exe
		    // dir>\Attachments\opp.log".
		    appLogFileName = Path.Combine(GetMyDir(), nd.FileName.Substring(nd.FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1));

		    FileInfoData fileInfoData = iFileData.GetApplicationLogFile(iHistoryData);

			
		    // The file is created and closed first so WriteStringAsFile writes to a file that
		    // already exists.
		    fs = File.Create(appLogFileName);
		    fs.Close();

		    fileUtil.WriteStringAsFile(appLogFileName, fileInfoData.Contents);
		  } 
		  catch (Exception e)
		  {
		    string errorMessage = string.Format(
		      FileErrorMessage, 
		      appLogFileName,
		      Environment.NewLine, 
		      Environment.NewLine, 
		      e.Message, 
		      Environment.NewLine, 
		      Environment.NewLine, 
		      nd.ComputerName == null ? Environment.MachineName : nd.ComputerName);


		    // If the failure came before the file was created, it is created here so Send can
		    // still attach appLogFileName; the attachment then holds the error text instead of the
		    // log.
		    if (fs == null)
		    {
			    fs = File.Create(appLogFileName);
			    fs.Close();
		    }

		    if (fileUtil != null)
		    {
			    fileUtil.WriteStringAsFile(appLogFileName, errorMessage);
		    }
		    
		    MyTrace.WriteLineError(errorMessage);
		  } // catch
		  finally
		  {
		    if (fs != null)
		    {
		      fs.Close();
		    }
		  } // finally
		} // ProcessApplicationLogFile






		/// <summary>
		/// Gets the body text from the designated Notify.html file under NotifHtml.
		/// If that fails to be determined then the email will be sent in text instead
		/// of html format.
		/// </summary>
		private static string GetBodyHtml()
		{
			// The template path depends on the notification type, e.g. Failed maps to
			// NotifyHtml\NotifyFailed.html under the startup path.
			string fileName = new StringBuilder().Append(Application.StartupPath).Append(Path.DirectorySeparatorChar)
				.Append("NotifyHtml").Append(Path.DirectorySeparatorChar).Append("Notify").Append(nd.Type.ToString()).Append(".html").ToString();

			if (!File.Exists(fileName))
			{
				string startupPath = Application.StartupPath;
				// Fallback for running from a build output folder: everything from "\bin\" onward
				// is cut off so the template is looked up in the project folder.
				fileName = startupPath.Substring(0, startupPath.LastIndexOf("\\bin\\") + 1);
				fileName = new StringBuilder().Append(fileName)
					.Append("NotifyHtml\\Notify").Append(nd.Type.ToString()).Append(".html").ToString();
				
				if ((fileName == null) || (fileName.Trim().Length == 0))
				{
					MyTrace.WriteLineError(new StringBuilder().Append(
						"The required html file (").Append("Notify.html")
						.Append(") could not be determined.  The text email format will be used.").ToString());
					// An empty return tells Send to fall back to the plain body text.
					return "";
				}

				if (!File.Exists(fileName))
				{
					MyTrace.WriteLineError(
					  new StringBuilder().Append(
					  "The required html file (").Append("Notify.html")
					  .Append(") could not be found.  The text email format will be used.").ToString());
					return "";
				}
			}
			
			StreamReader sr = new StreamReader(fileName);
  
			string content = sr.ReadToEnd();

			StringBuilder result = null;
			//(i) From application
			//(ii) Operation Name
			//(iii) Step Name
			//(iv) Job Name
			//(v) Message and
			//(vi) Additional messages
			if (nd.Type == NotificationType.Failed)
			{
				// Values are HTML-encoded so message text cannot change the template's markup.
				result = new StringBuilder().AppendFormat(
					content,
					Configuration.GetStringAppSetting("FromApplication", "Notification Services"),
					WebUtility.HtmlEncode(nd.OperationName),
					WebUtility.HtmlEncode(nd.MessageAlpha),
					WebUtility.HtmlEncode(nd.Additional)
					);
			}
			else
			{
				result = new StringBuilder().AppendFormat(
					content,
					Configuration.GetStringAppSetting("FromApplication", "Notification Services"),
					WebUtility.HtmlEncode(nd.OperationName),
					WebUtility.HtmlEncode(nd.StepName),
					WebUtility.HtmlEncode(nd.JobName),
					WebUtility.HtmlEncode(nd.MessageAlpha),
					WebUtility.HtmlEncode(nd.Additional)
					);
			}
			
			return result.ToString();
		}


		/// <summary>
		/// Called to process the file to be attached.  This file is pointed to by the
		/// NotifyData.AttachFileName variable.
		/// </summary>
		private static void ProcessAttachFile(MailMessage mm)
		{
		  IFileData iFileData = null;

		  // What we need to determine is if the NotifyData.Computername is a host on the
		  // network or our local machine.  If it is a network host we will want to call
		  // the iFileData system and pass the computer name in to retrieve the contents of
		  // AttachFileName.  Otherwise we just need to make sure that the remote
		  // host is actually our host and in neither case is this true, we keep the default.
		  if (IsLocalComputer(nd.ComputerName))
		  {
		    // Overwrites the caller's computer name with this machine's name, so the error text
		    // and later steps for this notification show the real host.
		    nd.ComputerName = Environment.MachineName;
		    iFileData = (IFileData)Activator.GetObject(typeof(IFileData),
		      Remote.Url(FacadeUrl.FileData.ToString()));
		  }
		  else
		  {
		    iFileData = (IFileData)Activator.GetObject(typeof(IFileData),
		      Remote.Url(FacadeUrl.FileData.ToString(), 
			    nd.ComputerName, GetRaPort().ToString()));
		  }


		  FileStream fs = null;
			Attachment attachData;
		  
		  FileUtil fileUtil = null;
		  try
		  {
		    fileUtil = new FileUtil();

			attachFileName = Path.Combine(GetMyDir(), nd.AttachFileName.Substring(nd.AttachFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1));
			
			// The original full path is passed on, so the path is resolved on the machine that
			// owns the file.
			FileInfoData fileInfoData = iFileData.GetFile(nd.AttachFileName);

			
			fs = File.Create(attachFileName);
		    fs.Close();
				
			fileUtil.WriteBinaryFile(fileInfoData.ContentsBinary, attachFileName);
		  } 
		  catch (Exception e)
		  {
		    // On failure an error text file named after the attachment is attached in its place,
		    // so the mail still goes out and explains what went wrong.
		    string errorFileName = attachFileName + ".error.txt";
			string errorMessage = string.Format(
		      FileErrorMessage, 
		      attachFileName,
		      Environment.NewLine, 
		      Environment.NewLine, 
		      e.Message, 
		      Environment.NewLine, 
		      Environment.NewLine, 
		      nd.ComputerName == null ? Environment.MachineName : nd.ComputerName);


		    if (fs == null)
		    {
			    fs = File.Create(errorFileName);
			    fs.Close();
		    }

		    if (fileUtil != null)
		    {
			    fileUtil.WriteStringAsFile(errorFileName, errorMessage);
		    }
		    
		    MyTrace.WriteLineError(errorMessage);
			// Pointing attachFileName at the error file means Send deletes that file, not the
			// missing download.
			attachFileName = errorFileName;
		  } // catch
		  
		  // Runs after both the success and the failure path, so exactly one attachment is added
		  // per call.
		  attachData = new Attachment(attachFileName);
          mm.Attachments.Add(attachData);
		} // ProcessAttachFile




		/// <summary>
		/// Part of the put togther step to write the message out as a routable
		/// email message.
		/// </summary>
		public static void Send()
		{
			MailMessage mailMessage = new MailMessage();
			mailMessage.From = new MailAddress(sendFrom);

			recips = new StringBuilder();
			// Set the sendTo addresses, first we determine if we are sending a normal
			// mail type message.
			if (listType == ListType.Email)
			{
				// The ListType value decides which operator address is used; Messenger matches no
				// branch and leaves To empty.
				foreach (OperatorData op in sendTo)
				{
					mailMessage.To.Add(new MailAddress(op.EmailAddress));
					recips.Append(op.EmailAddress).Append(";");
				}
			}
			// Else If we are sending an alternate email
			else if (listType == ListType.AltEmail)
			{
				foreach (OperatorData op in sendTo)
				{
					mailMessage.To.Add(new MailAddress(op.AlternateEmailAddress));
					// The status list always records the primary EmailAddress, even when the
					// alternate or pager address is used.
					recips.Append(op.EmailAddress).Append(";");
				}
			}
			else if (listType == ListType.Pager)
			{
				foreach (OperatorData op in sendTo)
				{
					mailMessage.To.Add(new MailAddress(op.PagerEmailAddress));
					recips.Append(op.EmailAddress).Append(";");
				}
			}

			// Now Create the intial messages
			string msg = "Sending eMail to: {0}, Job: {1}, Step {2}, Operation {3}, Event {4}, Text: {5}";

			if (nd.MessageAlpha == null)
			{
				// Set to empty here because the status line, the subject and the plain body below
				// all read MessageAlpha.Length or its text.
				nd.MessageAlpha = string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			parentForm.AddToStatus(sb.Append(string.Format(
				msg,
				mailMessage.To,
				(nd.JobName == null) ? string.Empty : nd.JobName,
				(nd.StepName == null) ? string.Empty : nd.StepName,
				(nd.OperationName == null) ? string.Empty : nd.OperationName,
				nd.Type.ToString(),
				(nd.MessageAlpha.Length < 100) ? nd.MessageAlpha : nd.MessageAlpha.Substring(0, 100))).ToString());
			
			
			if (nd.Type == NotificationType.OperatorMessage)
			{
				if (nd.MessageAlpha.Length > 0)
				{
					mailMessage.Subject = "NS MSG: " + nd.MessageAlpha;
				}
				else
				{
					mailMessage.Subject = "NS MSG...";
				}
			}
			else
			{
				mailMessage.Subject = new StringBuilder().Append(
					Configuration.GetStringAppSetting(
					"Subject", "NS MSG ")).Append(nd.Type.ToString()).Append(" ")
					.Append("Operation").Append(" ")
					.Append(nd.OperationName).ToString();
			}

			// Fails when sendTo is empty.
			OperatorData loper = (OperatorData)sendTo[0];

			mailMessage.IsBodyHtml = (EmailMessageFormat.ToString().ToLower() == "html") ? true : false;
			if (mailMessage.IsBodyHtml)
			{
				mailMessage.Body = GetBodyHtml();
				// When no template was found, the body falls back to bodyText as plain text.
				if (mailMessage.Body.Length == 0)
				{
					bodyText = nd.MessageAlpha + " " + nd.Additional;
					mailMessage.IsBodyHtml = false;
					mailMessage.Body = bodyText;
				}
			}
			else
			{
				mailMessage.Body = nd.MessageAlpha + " " + nd.Additional;
			}
	


			SmtpClient mailClient = new SmtpClient();
			mailClient.Host = smtpServer;
			
			
			bool sendApplicationLogFile = false;
			// If we are attaching the opp.log file process it now
			if (nd.FileName != null && nd.FileName.Length != 0)
			{
				ProcessApplicationLogFile();
				Attachment attachData = new Attachment(appLogFileName);
				mailMessage.Attachments.Add(attachData);
				sendApplicationLogFile = true;
			}

			bool sendAnyAttachedFile = false;
			// If we are attaching any file the user selected to be sent.
			if (nd.AttachFileName != null && nd.AttachFileName.Length != 0)
			{
				
				ProcessAttachFile(mailMessage);
				sendAnyAttachedFile = true;
			}

			mailClient.Port = Convert.ToInt32(nc.SmtpMailServerPort);
			bool sendingEmailSSL = false;
			sendingEmailSSL = Boolean.Parse(Configuration.GetStringAppSetting("EmailSSL", "false"));
			// SSL is switched on for any host name containing "gmail", or when the EmailSSL
			// setting is true; Boolean.Parse throws on any other text.
			if ((mailClient.Host.ToLower().Contains("gmail")) | (sendingEmailSSL))
			{
				mailClient.EnableSsl = true;		
			}
			// If the user and password are assigned with a value we will assume that the user 
			// as supplied SMTP Auth, therefore this logon validation needs to occur.
			if (nc.SmtpUserName != null && nc.SmtpPassword != null)
			{
				mailClient.Credentials = new NetworkCredential(nc.SmtpUserName, Crypto.Decrypt(nc.SmtpPassword));
				// The host is set again from configuration here, which is the same value Send(nc,
				// ...) already stored in smtpServer.
				mailClient.Host = nc.SmtpMailServerName;
			}
			
			MyTrace.WriteLineInfo("Mail server name: " + nc.SmtpMailServerName);
			MyTrace.WriteLineInfo("SMTP Port: " + nc.SmtpMailServerPort.ToString());
			MyTrace.WriteLineInfo("Send from address: " + nc.SmtpSendFromAddr);
			MyTrace.WriteLineInfo("SMTP User name: " + nc.SmtpUserName);
			
			MyTrace.WriteLineInfo(string.Format("Mail Server {0}, Sent To {1}, Sent From {2}",
			mailClient.Host,
			mailMessage.To,
			mailMessage.From));
			
			// Send the message.
			mailClient.Send(mailMessage);

			// The message is disposed before the deletes so the attachment files are no longer
			// held open.
			mailMessage.Dispose();
			mailMessage = null;			// mark as null for garbage collecton

			// If we actually sent a file
			if (sendApplicationLogFile)
			{
				// Now attempt delete the file in the temp directory.
				try
				{
					File.Delete(appLogFileName);
				}
				catch (IOException e)
				{
					MyTrace.WriteLineErrorEx(String.Format(
						"Unable to delete file {0}{1}{1}{2}", appLogFileName, Environment.NewLine, e.Message), e);
				}
			}
			// If we actually sent the attach file.
			if (sendAnyAttachedFile)
			{
				// Now attempt delete the file in the temp directory.
				try
				{
					// Deletes whatever attachFileName points to, which is the error file when the
					// download failed.
					File.Delete(attachFileName);
				}
				catch (IOException e)
				{
					MyTrace.WriteLineErrorEx(String.Format(
						"Unable to delete file {0}{1}{1}{2}", attachFileName, Environment.NewLine, e.Message), e);
				}
			}
		} // Send
		
		/// <summary>
		/// Directly writes an email to the sendTo addresses presumably for Notifying a remote party.
		/// This method is being invoked by the notification service.
		/// </summary>
		public static void Send(NotifyConfigData nc, NotifyData nd, OperatorData od, ArrayList sendTo, bool isHtml, ListType listType)
		{
			// Copies the arguments into static fields that the parameterless Send and its helpers
			// read. Because the class state is shared, calls must not overlap.
			try
			{
				SmtpEmail.nc = nc;
				SmtpEmail.nd = nd;
				SmtpEmail.od = od;
				SendFrom = nc.SmtpSendFromAddr;
				smtpServer = nc.SmtpMailServerName;
				SendTo = sendTo;
				EmailMessageFormat = (isHtml == true) ? EmailMessageFormat.Html : EmailMessageFormat.Text;
				SmtpEmail.listType = listType;
				Send();
				
				parentForm.AddToStatus(Msg.GetMsg(140, recips.ToString()));	
			} //try
			catch (Exception e)
			{
				// recips is still null when the failure happened before recipients were collected.
				if (recips == null)
					recips = new StringBuilder();
				msg = Msg.GetMsg(141, recips.ToString(), e.Message);
				parentForm.AddToStatus(msg);
				MyTrace.WriteErrorEx(msg, e);

				// Here we are attempting to trap additional data if
				// the erroring code was throw from a remoting/activator
				// class such as ADODB.  Often we find that these errors
				// continue to contain data from previous errors and ostensibly
				// it is necessary to drill down to the final InnerException
				// in order to retrieve pertinent information.
				while (e.InnerException != null)
				{
					e = e.InnerException;
					msg = Msg.GetMsg(141, recips.ToString(), e.Message);
					parentForm.AddToStatus(msg);
					MyTrace.WriteErrorEx(msg, e);
				}
			} //catch
			finally
			{
				// Cleared after each call so the next call cannot report the previous recipients.
				recips = null;
			}
			


		}	// Send
		
		private static string sendFrom = null;
		private static ArrayList sendTo = null;
		private static string bodyText = null;
		private static string smtpServer = null;
		private static FrmNotifyStatus parentForm = null;
		private static string msg = null;
		private static OperatorData od = null;
		private static NotifyData nd = null;
		private static NotifyConfigData nc = null;

		private static EmailMessageFormat isHtml = EmailMessageFormat.Text;
		private static ListType listType = new ListType();
		private static StringBuilder recips;


		private static int raPort = 0;
		private static int RAPORT_DEFAULT = 3232;
		private static string appLogFileName = string.Empty;
		private static string attachFileName = string.Empty;
		private static string myDir = string.Empty;
		private static string FileErrorMessage = "Unable to process file: {0}{1}{2}" +
		  "{3}{4}{5}On computer {6}.";


		/// <summary>
		/// The send from address to be used.
		/// </summary>
		public static string SendFrom
		{
			get
			{
				return sendFrom;
			}
			set
			{
				sendFrom = value;
			}
		}
		/// <summary>
		/// The sendTo ArrayList containing recipients to send to.
		/// </summary>
		public static ArrayList SendTo
		{
			get
			{
				return sendTo;
			}
			set
			{
				sendTo = value;
			}
		}

		/// <summary>
		/// Indicates if the email should be formatted in HTML.
		/// </summary>
		public static EmailMessageFormat EmailMessageFormat
		{
			get
			{
				return isHtml;
			}
			set
			{
				isHtml = value;
			}
		}


		/// <summary>
		/// A reference to the parent form which launched this class.
		/// </summary>
		public static FrmNotifyStatus ParentForm
		{
			get
			{
				return parentForm;
			}
			set
			{
				parentForm = value;
			}
		}
		
	} // SmtpEmail

} // namespace AlneNo.SmartBatch.Notify
