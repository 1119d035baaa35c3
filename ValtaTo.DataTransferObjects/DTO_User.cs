namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// A user as the pages show it: the signed-in user, or the one a response describes.
    /// </summary>
    public class DTO_User
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public int RoleId { get; set; }
        public int GroupId { get; set; }
        public bool AllowPatientLookup { get; set; }
        public bool AllowDataExport { get; set; }
    }
}
