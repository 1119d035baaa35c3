/*
 * Decides whether a signed-in user type may perform a high-level operation, using a fixed table of
 * user type and operation pairs. IsOperationAllowed reads the user type from the request and lets
 * SuperAdmin through at once. For any other type, it asks GetAllowedOperations for that type's
 * operation names and looks for the requested one. GetAllowedOperations filters the table by user
 * type and turns each matching enum value into its name. The table is rebuilt on every call, so no
 * state is shared between calls.
 */
using System.Collections.Generic;
using static ValtaTo.Utilities.Helper;

namespace ValtaTo.DataTransferObjects
{
    public class UserOperations
    {
        /// <summary>
        /// The pairs act as a multimap, with one entry per operation a user type may perform. Admin
        /// has 14 entries; Trainer has 11, which is the Admin set less Add, Edit and Delete.
        /// </summary>
        protected static List<KeyValuePair<UserType,HLOperation>> SetupOperationsList()
        {
            return new List<KeyValuePair<UserType, HLOperation>> 
            {
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.Add),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.Edit),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.Delete),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.View),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.AddTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.EditTrainer),   
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.DeleteTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.ViewTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.AddLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.EditLocation),   
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.DeleteLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.ViewClient),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.ViewLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Admin,HLOperation.ViewReports),

                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.View),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.AddTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.EditTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.DeleteTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.ViewTrainer),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.AddLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.EditLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.DeleteLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.ViewClient),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.ViewLocation),
                new KeyValuePair<UserType, HLOperation>(UserType.Trainer,HLOperation.ViewReports)
            };
        }
        public static bool IsOperationAllowed(ServiceRequest request, HLOperation operation)
        {
            var allowedOperations = SetupOperationsList();
            var userType = request.SignedInUserType;
            // SuperAdmin is checked before the table is consulted, because it has no pairs and
            // would otherwise get an empty list and be refused.
            if (userType == UserType.SuperAdmin)
                return true;
            else
            {
                var ops = GetAllowedOperations(userType, allowedOperations);
                // Matching is by enum name, so HLOperation.ViewReports is compared as
                // "ViewReports". Find returns null when no name matches, and that gives false.
                var op = ops.Find(delegate(string val)
                {
                    return val == operation.ToString();
                });
                if (op != null)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns the operation names for one user type, or an empty list for SuperAdmin or for
        /// any type with no pairs. Passing null for uO uses the default table.
        /// </summary>
        public static List<string> GetAllowedOperations(UserType userType, List<KeyValuePair<UserType, HLOperation>> uO)
        {
            List<string> allowedList = new List<string>();
            if (userType != UserType.SuperAdmin)
            {
                if (uO == null)
                    uO = SetupOperationsList();
                // FindAll keeps table order, so the names come out in the order they are listed,
                // one per pair, with any duplicates kept.
                var op = uO.FindAll(delegate(KeyValuePair<UserType, HLOperation> itemPair)
                {
                    return itemPair.Key == userType;
                });
                op.ForEach(delegate(KeyValuePair<UserType, HLOperation> itemPair)
                { allowedList.Add(itemPair.Value.ToString()); });
            }
            return allowedList;
        }
    }
}
