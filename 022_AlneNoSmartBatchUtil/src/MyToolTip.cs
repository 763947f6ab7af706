using System.Windows.Forms;

namespace AlneNo.SmartBatch.Util {
/// <summary>
/// Defines a common class for displaying tooltips.
/// </summary>
/// <remarks>
/// Tooltips are displayed when the mouse rolls over a control
/// for a certain amount of time to show additional information
/// about that control.
/// <para>Since tooltips are displayed with similar settings in
/// several forms, this class was created to define all the
/// settings in one place.</para>
/// </remarks>
public class MyToolTip {

	/// <summary>
	/// A reference to the C# Tooltip class.
	/// </summary>
	private static ToolTip toolTip;

	/// <summary>
	/// Initializes Tooltip class.
	/// </summary>
	/// <remarks>
	/// Creates an instance of the C# Tooltip class.
	/// </remarks>
	static MyToolTip()  {
		toolTip = new ToolTip();
	}

	/// <summary>
	/// Sets the tooltip on a control.
	/// </summary>
	/// <param name="control">The control to show the tooltip.</param>
	/// <param name="caption">The caption of the tooltip to display.</param>
	/// <remarks>
	/// Also sets the delays before the tooltip is shown, reshown
	/// and automatically closed.
	/// </remarks>
	public static void SetToolTip(Control control, string caption)  {
		// The delays are set on the shared instance on every call, so they apply to all controls,
		// not just this one.
		toolTip.SetToolTip(control, caption);
		// Milliseconds: stays visible 8 seconds, appears after half a second, and shows even when
		// the form is inactive.
		toolTip.AutoPopDelay = 8000;
		toolTip.InitialDelay = 500;
		toolTip.ReshowDelay = 500;
		toolTip.ShowAlways = true;
	}
} // class
} // namespace AlneNo.SmartBatch.Util
