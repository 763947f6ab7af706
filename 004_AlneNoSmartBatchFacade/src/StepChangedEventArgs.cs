/*
 * Pairs one StepData with the kind of change made to it, as serializable event data.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// StepChangedEventArgs
    /// </summary>
    [Serializable]
    public class StepChangedEventArgs : EventArgs
    {
        StepData stepData;
        /// <summary>
        /// Left unset, it holds 0, which matches none of the named EventChangedTypes values (1 to
        /// 4).
        /// </summary>
        EventChangedTypes eventChangedType;

        /// <summary>
        /// StepData
        /// </summary>
        public StepData StepData
        {
            get { return stepData; }
            set { stepData = value; }
        }

        /// <summary>
        /// EventChangedType
        /// </summary>
        public EventChangedTypes EventChangedType
        {
            get { return eventChangedType; }
            set { eventChangedType = value; }
        }
    }
}
