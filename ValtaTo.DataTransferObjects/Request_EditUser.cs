using System.Collections.Generic;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// An administrator's changes to one user; UserNewStatus 0 keeps the status. Comment goes into
    /// the approval e-mail. Attributes (metadata id to the chosen MetaDataValue ids) replace the
    /// user's attribute values and ProviderId (-1 for none) the user's provider; when Attributes is
    /// null both stay as they are.
    /// </summary>
    public class Request_EditUser
    {
        public int UserId { get; set; }
        public int RoleId { get; set; }
        public int GroupId { get; set; }
        public int UserNewStatus { get; set; }
        public string OrganizationName { get; set; }
        public string NationalProviderID { get; set; }
        public bool AllowPatientLookup { get; set; }
        public bool AllowDataExport { get; set; }
        public string Comment { get; set; }
        public int ProviderId { get; set; }
        public Dictionary<int, List<int>> Attributes { get; set; }
    }
}
