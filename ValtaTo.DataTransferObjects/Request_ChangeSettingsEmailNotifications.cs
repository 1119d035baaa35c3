namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// The signed-in user's e-mail notification choices.
    /// </summary>
    public class Request_ChangeSettingsEmailNotifications
    {
        public bool EmailSummaryReport { get; set; }
        public bool EmailNewNotes { get; set; }
        public bool EmailNewDictValues { get; set; }
        public bool EmailListenerActivity { get; set; }
    }
}
