using Northwoods.Go;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The diagram node the schedule, operation, step and job nodes of the diagram derive from.
    /// expandable tells whether the node has objects under it to show.
    /// </summary>
    public class SbIconicNode : GoIconicNode
    {
        protected bool expandable = false;

        public SbIconicNode()
            : base()
        {
        }
    }
}
