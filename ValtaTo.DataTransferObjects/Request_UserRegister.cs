/*
 * Carries the register form as entered. Both password entries are kept as typed, and nothing here
 * compares them or checks AgreeTOS.
 */
namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A registration as entered on the register page.
    /// </summary>
    public class Request_UserRegister
    {
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string ReenterPassword { get; set; }
        public string NationalProviderID { get; set; }
        public string OrganizationName { get; set; }
        public int RoleId { get; set; }
        public bool AgreeTOS { get; set; }
    }
}
