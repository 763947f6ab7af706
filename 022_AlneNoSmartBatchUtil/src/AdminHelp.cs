using System;
using System.Windows.Forms;
using System.IO;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	///	Summary description for AdminHelp.
	/// </summary>
  /// <remarks>
  /// Displays the admin help file.
  /// First call SetHelp to show a help file for a control.
  /// 
  /// Or, Call MyHelp with the parameters to show.
  ///	</remarks>
  public class AdminHelp {
    
    /// <summary>
    /// Shared by GetHelpFile and MyHelp: whichever runs first decides the file name, and MyHelp's
    /// config value is ignored after GetHelpFile has set it.
    /// </summary>
    private static string helpFile;
    private static string helpFileBase;
    
    /// <summary>
    /// Return the help file name.
    /// </summary>
    private static string GetHelpFile() {
      if (helpFile == null) {
        helpFile = "SmartBatch.chm";
      }
      return helpFile;
    }

    private static string GetHelpFileBase() {
      if (helpFileBase == null) {
        // The help file is looked up in the folder of the running executable, with no trailing
        // separator.
        helpFileBase = Path.GetDirectoryName(Application.ExecutablePath);
      }
      return helpFileBase;
    }

    /// <summary>
    /// Set the HelpProvider ShowHelp properties for the control.
    /// </summary>
    public static void SetHelp(Control control, HelpProvider hlpProvider, string topic) {
  		string basePath = GetHelpFileBase();
      // SetHelp always uses SmartBatch.chm beside the executable, ignoring the HelpFileWin32
      // setting.
      hlpProvider.HelpNamespace = Path.Combine(basePath, "SmartBatch.chm"); 
			hlpProvider.SetHelpNavigator(control, HelpNavigator.Topic);
			// Topics are addressed as page names, so topic "Jobs" opens Jobs.htm.
			hlpProvider.SetHelpKeyword(control, topic+ ".htm");
			hlpProvider.SetShowHelp(control, true);
    }

    /// <summary>
    /// Display the chm help file.
    /// </summary>
    public static void MyHelp(Control parent, HelpTypes topic, string contextId) {
      if (helpFile == null) {
        // A relative name from config is resolved by the help viewer, not against the executable
        // folder.
        helpFile =  Configuration.GetStringAppSetting("HelpFileWin32", "SmartBatch.chm");
      }
      switch (topic) {
        case HelpTypes.Topic:
				{	
          // Other HelpTypes values fall through the switch and show nothing.
          Help.ShowHelp(parent, helpFile, HelpNavigator.Topic, contextId + ".htm");
          break;
				}
        case HelpTypes.Contents:
				{	
          Help.ShowHelp(parent, helpFile, HelpNavigator.TableOfContents);
          break;
				}
        case HelpTypes.Find:
				{	
          Help.ShowHelp(parent, helpFile, HelpNavigator.Find, contextId);
          break;
				}
        case HelpTypes.Index:
				{	
          Help.ShowHelp(parent, helpFile, HelpNavigator.KeywordIndex, contextId);
          break;
				}
      }
    }
  }
}
