using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// An application group: lists the group itself; its children are the group's folders.
    /// </summary>
    public class ApplicationNode : BaseNode
    {
        public ApplicationNode(string appName)
            : base(appName, ObjectTypes.ApplicationGroup, FacadeUrl.ApplicationGroups, ToolBarImages.iltbRefresh, appName)
        {
        }

        protected override int ImageIndex
        {
            get { return nodeData.Il.Images.IndexOfKey("AppGroup"); }
        }

        /// <summary>
        /// Lists the application group.
        /// </summary>
        public void ListItem(string appName)
        {
            FillList(appName);
        }

        /// <summary>
        /// Application groups are not deleted from the tree.
        /// </summary>
        public override void DeleteListNode()
        {
        }
    }
}
