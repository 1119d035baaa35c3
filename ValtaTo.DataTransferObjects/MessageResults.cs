using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Validation;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Validation messages keyed by field name.
    /// </summary>
    public class MessageResults : Dictionary<string, MessageResult>
    {
        /// <summary>
        /// One entry per result key; a later result for the same key replaces the earlier one.
        /// </summary>
        public static MessageResults Populate<T>(T target, ValidationResults results)
        {
            MessageResults messageResults = new MessageResults();
            foreach (ValidationResult result in results)
            {
                messageResults[result.Key] = new MessageResult { Message = result.Message, Field = result.Key };
            }
            return messageResults;
        }
    }
}
