using System;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Asks for one preference of the signed-in user, and the type to read it as.
    /// </summary>
    public class Request_GetUserPreference
    {
        public Helper.UserPreference PreferenceName { get; set; }
        public Type PreferenceType { get; set; }
    }
}
