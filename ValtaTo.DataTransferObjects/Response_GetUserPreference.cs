namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The value of the preference.
    /// </summary>
    public class Response_GetUserPreference : ServiceResponse
    {
        public object PreferenceValue { get; set; }
    }
}
