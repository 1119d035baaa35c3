namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's own account details.
    /// </summary>
    public class Request_SettingsUserAccount
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string OrganizationName { get; set; }
        public string NationalProviderID { get; set; }
    }
}
