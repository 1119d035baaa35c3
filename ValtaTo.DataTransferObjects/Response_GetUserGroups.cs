/*
 * Adds a DataSet of user groups to ServiceResponse; it is null until set.
 */
using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// All groups.
    /// </summary>
    public class Response_GetUserGroups : ServiceResponse
    {
        public DataSet UserGroups { get; set; }
    }
}
