/*
 * Holds mail settings in static fields and sends one message built from them through
 * System.Web.Mail. Send builds the MailMessage from those fields and reads the body from a file.
 * It adds each listed attachment that exists on disk and passes the message to SmtpMail. Because
 * all state is static, values set by one caller persist into any later Send in the same process.
 * Send logs its own exceptions instead of rethrowing them, so callers get no failure signal.
 */
using System;
using System.Web.Mail;
using System.Text;
using AlneNo.SmartBatch.Util;
using System.IO;

namespace AlneNo.SmartBatch.SmartSendMail
{
	public  class SmtpEmail
	{
		static string sendFrom;
		static string sendTo;
		static string bodyText;
		static MailFormat emailMessageFormat;

		static string msg;
		static StringBuilder recips;
		static string path;
		static string subject;
		static string[] fileName;
		static string bodyFileName;
		static string server;

		public SmtpEmail()
		{
		}

		static void ProcessAttachments()
		{
			// Attachment File must already exist
			int ix = 0;
			if (System.IO.File.Exists(fileName[ix]) || System.IO.File.Exists(fileName[ix]))
			{
				// do nothing
			}
			else
			{
				MyTrace.WriteLineError("The specified file (" + fileName[ix] + ") could not be found.");
			}
		}

		/// <summary>
		/// Returns an empty string when no body file is set or its name is whitespace; otherwise
		/// FileUtil reads the file's contents.
		/// </summary>
		static string GetBodyText()
		{
			if(bodyFileName == null || bodyFileName.Trim().Length == 0) 
			{
				return "";
			}
			FileUtil fu = new FileUtil();
			return fu.GetFileContents(bodyFileName);
		}

		public static void Send()
		{
			MailMessage objMail = new MailMessage();

			try
			{
				//Fill in the MAil address
				objMail.From =sendFrom;

				//To is the addressee now
				objMail.To = SendTo;

				MyTrace.WriteLineInfo("Sending eMail to: " + objMail.To);

				//Subject
				objMail.Subject = Subject;

				//Body Format can be HTML/text
				objMail.BodyFormat = EmailMessageFormat;

				objMail.Body = GetBodyText();
				// SmtpMail.SmtpServer is a static setting, so it is assigned from the server field
				// before every send.
				SmtpMail.SmtpServer = server;

				// FileName must be assigned before Send is called. A null array throws here, the
				// catch below logs the exception, and no mail is sent.
				foreach(string f in fileName)
				{
					// Blank entries are skipped without logging. Missing files are logged and
					// skipped, so the mail still goes out with the remaining attachments.
					if(f != null && f.Trim().Length > 0)
					{
						if(System.IO.File.Exists(f))
						{
							MailAttachment attachement =
									new MailAttachment(f);

							objMail.Attachments.Add(attachement);

							MyTrace.WriteLineInfo("Added attachment file (" + f + ") to email.");
						}
						else
						{
							MyTrace.WriteLineError("Skipped attachment file (" + f + ").  The file was not found.");
						}
					}
				}

				//Send the email
				SmtpMail.Send(objMail);

				// These details are logged only after SmtpMail.Send returns without throwing.
				MyTrace.WriteLineInfo("To: " + objMail.To);
				MyTrace.WriteLineInfo("From: " + objMail.From);
				MyTrace.WriteLineInfo("Subject: " + objMail.Subject);
				MyTrace.WriteLineInfo("Format: " + objMail.BodyFormat.ToString());
				MyTrace.WriteLineInfo("Body: " + objMail.Body);
				MyTrace.WriteLineInfo("SmtpServer: " + server);
			}
			catch (Exception ex)
			{
				MyTrace.WriteLineErrorEx(ex.ToString(), ex);
			}

			// These two lines run after both success and failure, so they do not confirm delivery.
			MyTrace.WriteLineInfo("Message recipients (" + sendTo + ").");
			MyTrace.WriteLineInfo("Message sent with subject (" + subject + ").");
		}

		/// <summary>
		/// Overrides only From, To and format. Subject, body file, server and attachments keep
		/// whatever values were set earlier. The finally block clears recips.
		/// </summary>
		public static void Send(string smtpSendFromAddr, string sendTo, MailFormat emailMessageFormat)
		{
			try
			{
				SendFrom = smtpSendFromAddr;
				SendTo = sendTo;
				EmailMessageFormat = emailMessageFormat;
				SmtpEmail.Send();
			}
			catch (Exception ex)
			{
				msg = Msg.GetMsg(141, recips.ToString(), ex.Message);
				MyTrace.WriteLineErrorEx(msg, ex);
				MyTrace.WriteErrorEx(msg, ex);
			}
			finally
			{
				recips = null;
			}
		}

		/// <summary>
		/// Each property reads or writes its static field directly, with no validation.
		/// </summary>
		public static string SendFrom
		{
			get {return SmtpEmail.sendFrom;}
			set 
			{
				SmtpEmail.sendFrom = value;
			}
		}

		public static string SendTo
		{
			get {return SmtpEmail.sendTo;}
			set 
			{
				SmtpEmail.sendTo = value;
			}
		}

		public static MailFormat EmailMessageFormat
		{
			get 
			{
				return SmtpEmail.emailMessageFormat;
			}
			set 
			{
				SmtpEmail.emailMessageFormat = value;
			}
		}

		public static string Path
		{
			get 
			{
				return SmtpEmail.path;
			}
			set 
			{
				SmtpEmail.path = value;
			}
		}

		public static string Subject
		{
			get 
			{
				return SmtpEmail.subject;
			}
			set 
			{
				SmtpEmail.subject = value;
			}
		}

		public static string BodyFileName
		{
			get 
			{
				return SmtpEmail.bodyFileName;
			}
			set 
			{
				SmtpEmail.bodyFileName = value;
			}
		}

		public static string[] FileName
		{
			get 
			{
				return SmtpEmail.fileName;
			}
			set 
			{
				SmtpEmail.fileName = value;
			}
		}

		public static string Server
		{
			get 
			{
				return SmtpEmail.server;
			}
			set 
			{
				SmtpEmail.server = value;
			}
		}
	}
}
