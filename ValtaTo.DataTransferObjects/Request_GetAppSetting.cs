namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one application setting stored in the database, by name.
    /// </summary>
    public class Request_GetAppSetting
    {
        public string Name { get; set; }
    }
}
