namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's current and new password.
    /// </summary>
    public class Request_SettingsChangePassword
    {
        public string CurrentPassword { get; set; }
        public string Password { get; set; }
        public string ReenterPassword { get; set; }
    }
}
