using System;
using System.Data;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the groups users belong to.
    /// </summary>
    public class GroupBL
    {
        /// <summary>
        /// Every group (Id, Name), by name.
        /// </summary>
        public DataSet GetGroups()
        {
            try
            {
                GroupDAL groupDAL = new GroupDAL();
                return groupDAL.GetGroups();
            }
            catch (Exception ex)
            {
                ErrorHandler.Instance.AppHandleError(ex);
                throw;
            }
        }
    }
}
