/*
 * Folder node for the application's dependencies. ShowForm passes the tree view, the list view,
 * and either the selected name or null for a new dependency to the dependency form, shown modally
 * over the main window.
 */
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The Dependencies folder: lists the group's dependencies.
    /// </summary>
    public class DependencyNode : BaseNode
    {
        public DependencyNode(string appName)
            : base(appName, ObjectTypes.Dependency, FacadeUrl.Dependency, ToolBarImages.iltbDependencies, null)
        {
        }

        public override void ShowForm(bool isNew)
        {
            new FrmDependency(Tv, Lv, isNew ? null : SelectedName(), this).ShowDialog(nodeData.FrmMain);
        }
    }
}
