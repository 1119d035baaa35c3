using System;
using ValtaTo.Utilities;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// Sets one preference of the signed-in user.
    /// </summary>
    public class Request_SetUserPreference
    {
        public Helper.UserPreference PreferenceName { get; set; }
        public Type PreferenceType { get; set; }
        public object PreferenceValue { get; set; }
    }
}
