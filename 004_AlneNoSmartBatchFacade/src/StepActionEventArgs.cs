/*
 * Carries the details of one action on a step as event data: application, step, operation with its
 * sequence number, dependency, action and user. Every property is a plain get/set pair over a
 * private field with no checks. The class is marked serializable, so all of these fields are
 * serialized with it.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// StepActionEventArgs
    /// </summary>
    [Serializable]
    public class StepActionEventArgs : EventArgs
    {
        /// <summary>
        /// Every string field reads back as null until its setter runs, because no constructor
        /// assigns it.
        /// </summary>
        string appName;
        string stepName;
        string operationName;
        string dependencyName;
        /// <summary>
        /// Holds 0 until set.
        /// </summary>
        int    operationSeqNbr;
        ObjectAction action;
        string user;

        /// <summary>
        /// AppName
        /// </summary>
        public string AppName
        {
            get { return appName; }
            set { appName = value; }
        }

        /// <summary>
        /// StepName
        /// </summary>
        public string StepName
        {
            get { return stepName; }
            set { stepName = value; }
        }

        /// <summary>
        /// OperationName
        /// </summary>
        public string OperationName
        {
            get { return operationName; }
            set { operationName = value; }
        }

        /// <summary>
        /// OperationSeqNbr
        /// </summary>
        public int OperationSeqNbr
        {
            get { return operationSeqNbr; }
            set { operationSeqNbr = value; }
        }

        /// <summary>
        /// DependencyName
        /// </summary>
        public string DependencyName
        {
            get { return dependencyName; }
            set { dependencyName = value; }
        }

        /// <summary>
        /// Action
        /// </summary>
        public ObjectAction Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// User
        /// </summary>
        public string User
        {
            get { return user; }
            set { user = value; }
        }
    }
}
