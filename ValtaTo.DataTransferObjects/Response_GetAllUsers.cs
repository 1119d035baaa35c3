/*
 * Adds a DataSet of users to ServiceResponse; it is null until set.
 */
using System.Data;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// All users.
    /// </summary>
    public class Response_GetAllUsers : ServiceResponse
    {
        public DataSet Users { get; set; }
    }
}
