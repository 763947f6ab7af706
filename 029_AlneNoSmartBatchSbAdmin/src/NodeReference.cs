namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The folder nodes of one application group; FrmMain.appGroupNodes holds one per group.
    /// </summary>
    public class NodeReference
    {
        public AlertNode alertNode;
        public ComputerGroupNode computerGroupNode;
        public DependencyNode dependencyNode;
        public JobNode jobNode;
        public OperationNode operationNode;
        public OperatorNode operatorNode;
        public ParameterGroupNode parameterGroupNode;
        public ParameterNode parameterNode;
        public ScheduleNode scheduleNode;
        public StepNode stepNode;
        public StatusNode statusNode;
        public HistoryNode historyNode;
    }
}
