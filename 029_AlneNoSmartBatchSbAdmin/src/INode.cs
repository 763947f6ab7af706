using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// What the main window asks of the node held in each tree node's Tag.
    /// </summary>
    public interface INode
    {
        string AppName { get; }

        /// <summary>
        /// Lists the node's objects of the application group.
        /// </summary>
        void FillList(string appName);

        /// <summary>
        /// Opens the property form of the selected object, or of a new one.
        /// </summary>
        void ShowForm(bool isNew);

        /// <summary>
        /// Enables the toolbar buttons that apply to the selected tree node.
        /// </summary>
        void UpdateToolBar(ToolStrip tb);

        /// <summary>
        /// Enables the toolbar buttons that apply to a selected list item.
        /// </summary>
        void UpdateToolBarLv(ToolStrip tb);

        void DeleteListNode();
        void RefreshTv();
        void RefreshList();
        void CreateReport();
    }
}
