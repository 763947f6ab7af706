/*
 * Pairs an operation with its status code, status text and a completion flag, all held in
 * read/write properties over private fields, with no checks, locking or side effects.
 */
namespace AlneNo.SmartBatch.ExecutiveServer
{
    internal class Parallel
    {
        internal string StatusText
        {
            get
            {
                return statusText;
            }

            set
            {
                statusText = value;
            }
        }

        internal OperationObject Operation
        {
            get
            {
                return operation;
            }

            set
            {
                operation = value;
            }
        }

        /// <summary>
        /// Each setter changes only its own field, so marking completion does not update StatusCode
        /// or StatusText.
        /// </summary>
        internal bool Completed
        {
            get
            {
                return completed;
            }

            set
            {
                completed = value;
            }
        }

        internal AlneNo.SmartBatch.Data.StatusCodeValue StatusCode
        {
            get
            {
                return statusCode;
            }

            set
            {
                statusCode = value;
            }
        }

        /// <summary>
        /// Starts empty so StatusText is non-null before any assignment.
        /// </summary>
        private string statusText = string.Empty;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private OperationObject operation;

        private bool completed;

        private AlneNo.SmartBatch.Data.StatusCodeValue statusCode;
    }
}
