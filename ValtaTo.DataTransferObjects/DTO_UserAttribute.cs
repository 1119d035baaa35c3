namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// One saved user attribute (a field and the user's value for it).
    /// </summary>
    public class DTO_UserAttribute
    {
        public int MetaDataId { get; set; }
        public string FilterValue { get; set; }
    }
}
