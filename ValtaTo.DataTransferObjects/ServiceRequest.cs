using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user every business call acts for.
    /// </summary>
    public class ServiceRequest
    {
        public int SignedInUserId { get; set; }
        public Helper.UserType SignedInUserType { get; set; }
        public DTO_User userObject { get; set; }
    }
}
