using System.Collections;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Summary description for IValidation.
    /// </summary>
    public interface IValidation
    {
        /// <summary>
        /// Untyped list of validation errors.
        /// </summary>
        ArrayList Errors { get; }
    }
}
