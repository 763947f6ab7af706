// Stand-in for the Internet Explorer web browser control: it shows the text of the page it is
// sent to (file or http), without the markup.
using System;
using System.ComponentModel;
using System.Net;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public class AxWebBrowser : TextBox, ISupportInitialize
    {
        public AxWebBrowser()
        {
            Multiline = true;
            ReadOnly = true;
            BackColor = SystemColors.Window;
            ScrollBars = ScrollBars.Vertical;
        }

        /// <summary>The saved state of the ActiveX control; held only.</summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>Shows the page at URL. Flags, frame, post data and headers are not used here.</summary>
        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            try
            {
                using (WebClient client = new WebClient())
                    Text = PageText(client.DownloadString(new Uri(URL.ToString())));
            }
            catch (WebException ex)
            {
                Text = ex.Message;
            }
        }

        private static string PageText(string html)
        {
            string s = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<(br|/p|/div|/tr|/li|/h\d|/title)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", "");
            s = Regex.Replace(WebUtility.HtmlDecode(s), @"( *\r\n *)+", "\r\n");
            return s.Trim();
        }

        void ISupportInitialize.BeginInit()
        {
            SuspendLayout();
        }

        void ISupportInitialize.EndInit()
        {
            ResumeLayout();
        }
    }
}
