/*
 * Defines UserContext, a subclass of ServiceRequest that adds no members of its own.
 */
using ValtaTo.DataTransferObjects;

namespace ValtaTo.ServiceLayer
{
    public class UserContext:ServiceRequest
    {
        public UserContext()
        {
            
        }
    }
}
