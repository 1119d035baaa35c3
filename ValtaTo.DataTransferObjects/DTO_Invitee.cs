/*
 * Data holder for an invitee, written as private backing fields behind get/set properties that
 * read and write them with no checks. The public names drop the Invitee_ prefix of the first two
 * fields, so EmailAddress maps to _Invitee_EmailAddress and EmailGuid maps to _Invitee_EmailGuid.
 */
using System;

namespace ValtaTo.DataTransferObjects
{
    /// <summary>
    /// DataTransferObject Class - Invitee
    /// </summary>
    public class DTO_Invitee
    {
        #region Members
        /// <summary>
        /// Carries one Invite row. It holds no UserId; the DAL methods take that separately.
        /// </summary>
        private String _Invitee_EmailAddress;
        /// <summary>
        /// Value-type fields start at their defaults until they are set: a default Guid, and
        /// DateTime.MinValue for both dates.
        /// </summary>
        private Guid _Invitee_EmailGuid;
        private String _FirstName;
        private String _LastName;
        /// <summary>
        /// Status is free text, and no set of allowed values is enforced here.
        /// </summary>
        private String _Status;
        private DateTime _CreatedOn;
        private DateTime _LastUpdatedOn;

        public String EmailAddress
        {
            get { return _Invitee_EmailAddress; }
            set { _Invitee_EmailAddress = value; }
        }

        public Guid EmailGuid
        {
            get { return _Invitee_EmailGuid; }
            set { _Invitee_EmailGuid = value; }
        }

        public String FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        public String LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        public String Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set { _CreatedOn = value; }
        }

        public DateTime LastUpdatedOn
        {
            get { return _LastUpdatedOn; }
            set { _LastUpdatedOn = value; }
        }

        #endregion

    }
}
