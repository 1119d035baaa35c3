/*
 * Forwards each service request to a business-layer object and returns that object's response,
 * except for GetUserRoles, GetUserGroups and GetAllVisualUnits, which build their response here.
 * An instance finds the signed-in user once, in its constructor, from the auth key cookie, and
 * keeps it in SignedInUserContext. Most methods hand that same context object to the business
 * layer, while registration, the first two password-reset steps, role info, most metadata,
 * provider, client GUID, contact support and app setting calls pass only the request. Every method
 * creates a new business-layer object per call, so the context field is the only state shared
 * between calls on one instance. No method catches exceptions, and none of the forwarding methods
 * calls AssertContext, so a caller that needs a fully signed-in user must call it first.
 */
using System;

using ValtaTo.BusinessLayer;
using ValtaTo.DataTransferObjects;
using ValtaTo.Utilities;

namespace ValtaTo.ServiceLayer
{
    /// <summary>
    /// Implements IService as a thin pass-through. Apart from AssertContext, no validation,
    /// permission check or error handling happens in this class, so whatever a call enforces comes
    /// from the business-layer class it forwards to.
    /// </summary>
    public class ServiceClient : IService
    {
        /// <summary>
        /// Set by the constructor and then read by every context-taking method of this instance.
        /// Because it is a public field, code holding the client can replace it, and AssertContext
        /// and every forwarding call will then use the replacement.
        /// </summary>
        public UserContext SignedInUserContext;

        #region Full access without UserContext

        /// <summary>
        /// Sign-in passes the current context even though the caller is not yet signed in; at that
        /// point the context holds whatever the constructor found from the cookie, which may be
        /// empty.
        /// </summary>
        public Response_UserSignIn UserSignIn(Request_UserSignIn request)
        {
            UserBL bl = new UserBL();
            Response_UserSignIn response = bl.SignIn(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Registration takes no context, so at this layer it behaves the same whether or not the
        /// caller is signed in.
        /// </summary>
        public Response_UserRegister UserRegister(Request_UserRegister request)
        {
            UserBL bl = new UserBL();
            Response_UserRegister response = bl.Register(request);
            return response;
        }

        /// <summary>
        /// Only the request reaches the business layer, so whatever identifies the registration
        /// being confirmed must travel in the request.
        /// </summary>
        public Response_UserConfirmRegistration ConfirmRegistration(Request_UserConfirmRegistration request)
        {
            UserBL bl = new UserBL();
            Response_UserConfirmRegistration response = bl.ConfirmRegistration(request);
            return response;
        }
        
        /// <summary>
        /// This layer keeps no record of earlier sends, so each repeat call reaches the business
        /// layer again.
        /// </summary>
        public Response_UserSendConfirmRegistration SendConfirmRegistration(Request_UserSendConfirmRegistration request)
        {
            UserBL bl = new UserBL();
            Response_UserSendConfirmRegistration response = bl.SendConfirmRegistration(request);
            return response;
        }

        /// <summary>
        /// First of three reset steps, followed by VerifyResetPassword and SetNewPassword. Nothing
        /// here tracks which step a caller has reached, so any required order is kept only by the
        /// business layer.
        /// </summary>
        public Response_UserInitiateResetPassword InitiateResetPassword(Request_UserInitiateResetPassword request)
        {
            UserBL bl = new UserBL();
            Response_UserInitiateResetPassword response = bl.InitiateResetPassword(request);
            return response;
        }

        /// <summary>
        /// Like the initiate step, it receives only the request, so a caller with no signed-in
        /// context can reach it.
        /// </summary>
        public Response_UserVerifyResetPassword VerifyResetPassword(Request_UserVerifyResetPassword request)
        {
            UserBL bl = new UserBL();
            Response_UserVerifyResetPassword response = bl.VerifyResetPassword(request);
            return response;
        }

        /// <summary>
        /// Unlike the two earlier reset steps, this one also passes the signed-in context, which is
        /// empty when the caller arrives through the reset flow without signing in.
        /// </summary>
        public Response_UserSetNewPassword SetNewPassword(Request_UserSetNewPassword request)
        {
            UserBL bl = new UserBL();
            Response_UserSetNewPassword response = bl.SetNewPassword(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The SignedInUserContext field still refers to the same object after this call, since
        /// this method does not reset it; a later call on the same instance passes that object
        /// again.
        /// </summary>
        public Response_UserSignOut UserSignOut(Request_UserSignOut request)
        {
            UserBL bl = new UserBL();
            Response_UserSignOut response = bl.SignOut(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Role information is looked up from the request alone, so at this layer the result does
        /// not vary with the caller.
        /// </summary>
        public Response_GetRoleInfo GetRoleInfo(Request_GetRoleInfo request)
        {
            RoleBL bl = new RoleBL();
            Response_GetRoleInfo response = bl.GetRoleInfo(request);
            return response;
        }

        /// <summary>
        /// The request is ignored and the full role list is returned. The response is built here
        /// rather than in the business layer, and Success is set whenever GetRoles returns without
        /// throwing. Setting Status.OperationStatus assumes the response constructor has already
        /// created Status.
        /// </summary>
        public Response_GetUserRoles GetUserRoles(Request_GetUserRoles request)
        {
            RoleBL bl = new RoleBL();
            Response_GetUserRoles response = new Response_GetUserRoles();
            response.UserRoles = bl.GetRoles();
            response.Status.OperationStatus = MessageStatus.StatusType.Success;
            return response;
        }

        /// <summary>
        /// Same pattern as GetUserRoles: the request is ignored, and Success is set whenever
        /// GetGroups returns without throwing.
        /// </summary>
        public Response_GetUserGroups GetUserGroups(Request_GetUserGroups request)
        {
            GroupBL bl = new GroupBL();
            Response_GetUserGroups response = new Response_GetUserGroups();
            response.UserGroups = bl.GetGroups();
            response.Status.OperationStatus = MessageStatus.StatusType.Success;
            return response;
        }

        /// <summary>
        /// The data of the user the request names; the business layer does not read the context.
        /// </summary>
        public Response_GetUserData GetUser(Request_GetUserData request)
        {
            UserBL bl = new UserBL();
            Response_GetUserData response = bl.GetUser(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Every user, whatever the status; the business layer does not read the context.
        /// </summary>
        public Response_GetAllUsers GetAllUsers(Request_GetAllUsers request)
        {
            UserBL bl = new UserBL();
            Response_GetAllUsers response = bl.GetAllUsers(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The users in the status the request names; the business layer does not read the
        /// context.
        /// </summary>
        public Response_GetUsers_UserStatus GetUsers_UserStatus(Request_GetUsers_UserStatus request)
        {
            UserBL bl = new UserBL();
            Response_GetUsers_UserStatus response = bl.GetUsers_UserStatus(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Forwarded unchanged with the context; which users appear and in what shape is decided
        /// entirely by the business method GetUsers_Share.
        /// </summary>
        public Response_GetUsers_Share GetUsers_Share(Request_GetUsers_Share request)
        {
            UserBL bl = new UserBL();
            Response_GetUsers_Share response = bl.GetUsers_Share(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The public name GetUser_Attributes differs from the business method GetUserAttributes it
        /// calls, so a search for one name will not find the other.
        /// </summary>
        public Response_GetUserAttributes GetUser_Attributes(Request_GetUserAttributes request)
        {
            UserBL bl = new UserBL();
            Response_GetUserAttributes response = bl.GetUserAttributes(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The business layer sets the user's status to Rejected.
        /// </summary>
        public Response_RejectUser RejectUser(Request_RejectUser request)
        {
            UserBL bl = new UserBL();
            Response_RejectUser response = bl.RejectUser(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Changes another user's password, found by e-mail address, through the business layer.
        /// It is separate from SettingsChangePassword below.
        /// </summary>
        public Response_ChangeUserPassword ChangeUserPassword(Request_ChangeUserPassword request)
        {
            UserBL bl = new UserBL();
            Response_ChangeUserPassword response = bl.ChangeUserPassword(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Edits go straight through; any check that the signed-in user may edit the named user
        /// would have to come from the business layer, as none is made here.
        /// </summary>
        public Response_EditUser EditUser(Request_EditUser request)
        {
            UserBL bl = new UserBL();
            Response_EditUser response = bl.EditUser(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The business layer marks the user Deleted and drops the user's dashboard links.
        /// </summary>
        public Response_DeleteUser DeleteUser(Request_DeleteUser request)
        {
            UserBL bl = new UserBL();
            Response_DeleteUser response = bl.DeleteUser(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The context is the only caller identity this call passes on, so the account whose
        /// settings change is settled from it or from the request by the business layer.
        /// </summary>
        public Response_SettingsUserAccount SettingsUserAccount(Request_SettingsUserAccount request)
        {
            UserBL bl = new UserBL();
            Response_SettingsUserAccount response = bl.SettingsUserAccount(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The caller's own password change: the signed-in context is passed with the request,
        /// unlike ChangeUserPassword, which names its user in the request.
        /// </summary>
        public Response_SettingsChangePassword SettingsChangePassword(Request_SettingsChangePassword request)
        {
            UserBL bl = new UserBL();
            Response_SettingsChangePassword response = bl.SettingsChangePassword(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The user-visual-unit calls use UserVisualUnitBL, not VisualUnitBL, which serves the
        /// visual-unit calls further down.
        /// </summary>
        public Response_GetUserVisualUnitsInfo GetUserVisualUnitsInfo(Request_GetUserVisualUnitsInfo request)
        {
            UserVisualUnitBL bl = new UserVisualUnitBL();
            Response_GetUserVisualUnitsInfo response = bl.GetUserVisualUnitsInfo(request, SignedInUserContext);
            return response;
        }

        public Response_GetSpecificUserVisualUnitInfo GetSpecificUserVisualUnitInfo(Request_GetSpecificUserVisualUnitInfo request)
        {
            UserVisualUnitBL bl = new UserVisualUnitBL();
            Response_GetSpecificUserVisualUnitInfo response = bl.GetSpecificUserVisualUnitInfo(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The collapsed state is written through the same UserVisualUnitBL that returns the unit
        /// info above, so a change here is what those reads report.
        /// </summary>
        public Response_SetUserVisualUnit_Collapsed SetUserVisualUnit_Collapsed(Request_SetUserVisualUnit_Collapsed request)
        {
            UserVisualUnitBL bl = new UserVisualUnitBL();
            Response_SetUserVisualUnit_Collapsed response = bl.SetUserVisualUnit_Collapsed(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Audit data is forwarded with the context; any limit on what the caller may see comes
        /// from AuditBL.
        /// </summary>
        public Response_GetAuditData GetAuditData(Request_GetAuditData request)
        {
            AuditBL bl = new AuditBL();
            Response_GetAuditData response = bl.GetAuditData(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// E-mail notification settings go through UserPreferencesBL, the same class that backs
        /// SetUserPreference and GetUserPreference further down.
        /// </summary>
        public Response_ChangeSettingsEmailNotifications ChangeSettingsEmailNotifications(Request_ChangeSettingsEmailNotifications request)
        {
            UserPreferencesBL bl = new UserPreferencesBL();
            Response_ChangeSettingsEmailNotifications response = bl.ChangeSettingsEmailNotifications(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// No context is passed, so at this layer the attribute list is the same for every caller.
        /// </summary>
        public Response_GetMetaDataUserAttributesList GetMetaDataUserAttributesList(Request_GetMetaDataUserAttributesList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataUserAttributesList response = bl.GetMetaDataUserAttributesList(request);
            return response;
        }

        #endregion

        #region Full access with UserContext

        /// <summary>
        /// Provider calls and most metadata list calls take only the request;
        /// GetFilterSearchListMetaDataValue is the metadata call that also passes the context.
        /// </summary>
        public Response_GetProviders GetProviders(Request_GetProviders request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetProviders response = bl.GetProviders(request);
            return response;
        }

        public Response_GetProviderInfo GetProviderInfo(Request_GetProviderInfo request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetProviderInfo response = bl.GetProviderInfo(request);
            return response;
        }

        /// <summary>
        /// The listener list comes from CustomerBL, while a single listener comes from ListenerBL
        /// below, so a change to listener data may need to touch both classes.
        /// </summary>
        public Response_GetListeners GetListeners(Request_GetListeners request)
        {
            CustomerBL bl = new CustomerBL();
            Response_GetListeners response = bl.GetListeners(request, SignedInUserContext);
            return response;
        }

        public Response_GetListener GetListener(Request_GetListener request)
        {
            ListenerBL bl = new ListenerBL();
            Response_GetListener response = bl.GetListener(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Client GUID validation takes only the request, so it does not depend on the signed-in
        /// context.
        /// </summary>
        public Response_ValidateClientGuids ValidateClientGuids(Request_ValidateClientGuids request)
        {
            CustomerBL bl = new CustomerBL();
            Response_ValidateClientGuids response = bl.ValidateClientGuids(request);
            return response;
        }

        /// <summary>
        /// Uploading, listing and deleting files all go through ListenerBL with the signed-in
        /// context.
        /// </summary>
        public Response_UploadFile UploadFile(Request_UploadFile request)
        {
            ListenerBL bl = new ListenerBL();
            Response_UploadFile response = bl.UploadFile(request, SignedInUserContext);
            return response;
        }

        public Response_GetUploadedFiles GetUploadedFiles(Request_GetUploadedFiles request)
        {
            ListenerBL bl = new ListenerBL();
            Response_GetUploadedFiles response = bl.GetUploadedFiles(request, SignedInUserContext);
            return response;
        }

        public Response_DeleteUploadedFile DeleteUploadedFile(Request_DeleteUploadedFile request)
        {
            ListenerBL bl = new ListenerBL();
            Response_DeleteUploadedFile response = bl.DeleteUploadedFile(request, SignedInUserContext);
            return response;
        }

        public Response_GetMetaDataMeasureList GetMetaDataMeasureList(Request_GetMetaDataMeasureList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataMeasureList response = bl.GetMetaDataMeasureList(request);
            return response;
        }

        public Response_GetMetaDataDimensionList GetMetaDataDimensionList(Request_GetMetaDataDimensionList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataDimensionList response = bl.GetMetaDataDimensionList(request);
            return response;
        }

        public Response_GetMetaDataFilterableList GetMetaDataFilterableList(Request_GetMetaDataFilterableList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataFilterableList response = bl.GetMetaDataFilterableList(request);
            return response;
        }

        /// <summary>
        /// The business method here is GetAggregateList, and GetValueList below, without the
        /// MetaData prefix the public methods use.
        /// </summary>
        public Response_GetMetaDataAggregateList GetMetaDataAggregateList(Request_GetMetaDataAggregateList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataAggregateList response = bl.GetAggregateList(request);
            return response;
        }

        public Response_GetMetaDataValueList GetMetaDataValueList(Request_GetMetaDataValueList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataValueList response = bl.GetValueList(request);
            return response;
        }

        public Response_GetMetaDataBinList GetMetaDataBinList(Request_GetMetaDataBinList request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetMetaDataBinList response = bl.GetMetaDataBinList(request);
            return response;
        }

        /// <summary>
        /// The public name says Params, while the request, response and business method all name
        /// the viewer type; UpdateUserVisualUnitViewertype is the call that runs.
        /// </summary>
        public Response_SaveUserVisualUnitViewerType SaveUserVisualUnitParams(Request_SaveUserVisualUnitViewerType request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_SaveUserVisualUnitViewerType response = bl.UpdateUserVisualUnitViewertype(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Two run paths exist, by id here and with parameters in the request below; both go to
        /// VisualUnitBL with the context.
        /// </summary>
        public Response_RunVisualUnitWithId RunVisualUnitWithId(Request_RunVisualUnitWithId request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_RunVisualUnitWithId response = bl.RunVisualUnitWithId(request, SignedInUserContext);
            return response;
        }

        public Response_RunVisualUnitWithParams RunVisualUnitWithParams(Request_RunVisualUnitWithParams request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_RunVisualUnitWithParams response = bl.RunVisualUnitWithParams(request, SignedInUserContext);
            return response;
        }

        public Response_CreateVisualUnit CreateVisualUnit(Request_CreateVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_CreateVisualUnit response = bl.CreateVisualUnit(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// CheckEditVisualUnit and EditSaveVisualUnit are separate calls, and nothing in this class
        /// requires the check to come before the save.
        /// </summary>
        public Response_CheckEditVisualUnit CheckEditVisualUnit(Request_CheckEditVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_CheckEditVisualUnit response = bl.CheckEditVisualUnit(request, SignedInUserContext);
            return response;
        }

        public Response_EditSaveVisualUnit EditSaveVisualUnit(Request_EditSaveVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_EditSaveVisualUnit response = bl.EditSaveVisualUnit(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Uses the same VisualUnitBL as EditSaveVisualUnit but a separate business method, so the
        /// two save paths can differ in what they do.
        /// </summary>
        public Response_SaveAsNewVisualUnit SaveAsNewVisualUnit(Request_SaveAsNewVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_SaveAsNewVisualUnit response = bl.SaveAsNewVisualUnit(request, SignedInUserContext);
            return response;
        }

        public Response_ExploreVisualUnit ExploreVisualUnit(Request_ExploreVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_ExploreVisualUnit response = bl.ExploreVisualUnit(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// A single visual unit is read with the caller's context, unlike GetAllVisualUnits below,
        /// which passes none.
        /// </summary>
        public Response_GetVisualUnit GetVisualUnit(Request_GetVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_GetVisualUnit response = bl.GetVisualUnit(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The request is ignored and GetAllVisualUnits is called with no user context, so every
        /// caller gets the same list. Success is set whenever that call returns without throwing.
        /// </summary>
        public Response_GetAllVisualUnits GetAllVisualUnits(Request_GetAllVisualUnits request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_GetAllVisualUnits response = new Response_GetAllVisualUnits();
            response.VisualUnits = bl.GetAllVisualUnits();
            response.Status.OperationStatus = MessageStatus.StatusType.Success;
            return response;
        }

        /// <summary>
        /// Deletion is forwarded with the context; any check on who may delete is left to
        /// VisualUnitBL.
        /// </summary>
        public Response_DeleteVisualUnit DeleteVisualUnit(Request_DeleteVisualUnit request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_DeleteVisualUnit response = bl.DeleteVisualUnit(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Rubrics are saved through RubricBL, and targets through TargetBL further down, rather
        /// than through VisualUnitBL.
        /// </summary>
        public Response_SaveVURubric SaveVURubric(Request_SaveVURubric request)
        {
            RubricBL bl = new RubricBL();
            Response_SaveVURubric response = bl.SaveVURubric(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Drill-through by id is a VisualUnitBL call; the drill-through sets and their per-measure
        /// defaults below use VisualUnitDrillThruBL instead.
        /// </summary>
        public Response_DrillThruVisualUnitWithId DrillThruVisualUnitWithId(Request_DrillThruVisualUnitWithId request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_DrillThruVisualUnitWithId response = bl.DrillThruVisualUnitWithId(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Patient lookup is forwarded to PatientBL with the context; no other class is involved.
        /// </summary>
        public Response_PatientLookup PatientLookup(Request_PatientLookup request)
        {
            PatientBL bl = new PatientBL();
            Response_PatientLookup response = bl.PatientLookup(request, SignedInUserContext);
            return response;
        }
        /// <summary>
        /// One of the few metadata calls that receives the user context, though the business layer
        /// does not read it.
        /// </summary>
        public Response_GetFilterSearchListMetaDataValue GetFilterSearchListMetaDataValue(Request_GetFilterSearchListMetaDataValue request)
        {
            MetaDataBL bl = new MetaDataBL();
            Response_GetFilterSearchListMetaDataValue response = bl.GetFilterSearchListMetaDataValue(request, SignedInUserContext);
            return response;
        }
        public  Response_GetDrillThruSets GetDrillThruSets(Request_GetDrillThruSets request)
        {
            VisualUnitDrillThruBL bl = new VisualUnitDrillThruBL(); 
            Response_GetDrillThruSets response = bl.GetDrillThruSets(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The default set is changed through the same VisualUnitDrillThruBL that lists the sets,
        /// so GetDrillThruSets reads what this writes.
        /// </summary>
        public Response_SetDrillThruSetDefaultForMeasure SetDrillThruSetDefaultForMeasure(Request_SetDrillThruSetDefaultForMeasure request)
        {
            VisualUnitDrillThruBL bl = new VisualUnitDrillThruBL();
            Response_SetDrillThruSetDefaultForMeasure response = bl.SetDrillThruSetDefaultForMeasure(request, SignedInUserContext);
            return response;
        }

        public Response_SaveVUTarget SaveVUTarget(Request_SaveVUTarget request)
        {
            TargetBL bl = new TargetBL();
            Response_SaveVUTarget response = bl.SaveVUTarget(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Default changes go through VisualUnitBL with the context, like the other visual-unit
        /// edits.
        /// </summary>
        public Response_ChangeVUDefaults ChangeVUDefaults(Request_ChangeVUDefaults request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_ChangeVUDefaults response = bl.ChangeVUDefaults(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Toggling a unit in e-mail notifications is handled by UserVisualUnitBL, the class that
        /// also sets the collapsed state.
        /// </summary>
        public Response_ToggleVUInEmailNotifications ToggleVUInEmailNotifications(Request_ToggleVUInEmailNotifications request)
        {
            UserVisualUnitBL bl = new UserVisualUnitBL();
            Response_ToggleVUInEmailNotifications response = bl.ToggleVUInEmailNotifications(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// The public name GetBriefVisualUnitInfo calls the business method
        /// GetResetBriefVisualUnitInfo; the two names differ.
        /// </summary>
        public Response_GetBriefVisualUnitInfo GetBriefVisualUnitInfo(Request_GetBriefVisualUnitInfo request)
        {
            VisualUnitBL bl = new VisualUnitBL();
            Response_GetBriefVisualUnitInfo response = bl.GetResetBriefVisualUnitInfo(request, SignedInUserContext);
            return response;
        }


        #endregion

        // Constructor
        public ServiceClient()
        {
            // The signed-in user is found again from the auth key cookie that sign-in wrote; with
            // no cookie, or a session that has ended, the context stays empty.
            SignedInUserContext = new UserContext();
            // Because the lookup runs here, every new ServiceClient repeats it, and any exception
            // from Helper.GetAuthKey or FindSignedInUser makes construction fail, so no client is
            // returned.
            UserBL bl = new UserBL();
            bl.FindSignedInUser(Helper.GetAuthKey(UserBL.AuthKeyCookie), SignedInUserContext);
            if (SignedInUserContext == null)
            {
                Exception exception = new Exception("Service not available, maybe your session has expired?");
                throw exception;
            }
        }

        /// <summary>
        /// Returns Success only when SignedInUserId is above zero, SignedInUserType is not NA and
        /// userObject is set; in every other case it throws, so no other status is ever returned.
        /// For example, an id of 0 with a valid type still throws.
        /// </summary>
        public MessageStatus.StatusType AssertContext()
        {
            if (SignedInUserContext != null)
            {
                if ((SignedInUserContext.SignedInUserId > 0 && SignedInUserContext.SignedInUserType != Helper.UserType.NA) && SignedInUserContext.userObject != null)
                {
                    return MessageStatus.StatusType.Success;
                }
            }
            // The same message is thrown whether the field is null or any one of the three
            // conditions fails, so the exception does not say which check failed.
            Exception exception = new Exception("User Context Invalid, Maybe Your Session Has Expired.");
            throw exception;
        }

        #region Contact Support

        /// <summary>
        /// Contact support takes only the request, so at this layer a message can be sent with no
        /// signed-in user; the business method is AddContactSupport.
        /// </summary>
        public Response_ContactSupport ContactSupport(Request_ContactSupport request)
        {
            ContactSupportBL bl = new ContactSupportBL();
            Response_ContactSupport response = bl.AddContactSupport(request);
            return response;
        }

        #endregion

        #region Invite

        /// <summary>
        /// All three invite calls pass the context; ReInvite is its own business method rather than
        /// a repeat of SendInvite.
        /// </summary>
        public Response_GetInvitees GetInvitees(Request_GetInvitees request)
        {
            InviteBL bl = new InviteBL();
            Response_GetInvitees response = bl.GetInvitees(request, SignedInUserContext);
            return response;
        }

        public Response_SendInvite SendInvite(Request_SendInvite request)
        {
            InviteBL bl = new InviteBL();
            Response_SendInvite response = bl.SendInvite(request, SignedInUserContext);
            return response;
        }

        public Response_ReInvite ReInvite(Request_ReInvite request)
        {
            InviteBL bl = new InviteBL();
            Response_ReInvite response = bl.ReInvite(request, SignedInUserContext);
            return response;
        }

        #endregion

        #region User Preference

        /// <summary>
        /// Preferences are written and read with the context as the only identity passed, through
        /// the same UserPreferencesBL.
        /// </summary>
        public Response_SetUserPreference SetUserPreference(Request_SetUserPreference request)
        {
            UserPreferencesBL bl = new UserPreferencesBL();
            Response_SetUserPreference response = bl.SetUserPreference(request, SignedInUserContext);
            return response;
        }

        public Response_GetUserPreference GetUserPreference(Request_GetUserPreference request)
        {
            UserPreferencesBL bl = new UserPreferencesBL();
            Response_GetUserPreference response = bl.GetUserPreference(request, SignedInUserContext);
            return response;
        }

        #endregion

        #region Notification

        /// <summary>
        /// The count and the list come from two separate NotificationBL calls, and nothing here
        /// reads both at once.
        /// </summary>
        public Response_GetNewNotificationCount GetNewNotificationCount(Request_GetNewNotificationCount request)
        {
            NotificationBL bl = new NotificationBL();
            Response_GetNewNotificationCount response = bl.GetNewNotificationCount(request, SignedInUserContext);
            return response;
        }

        public Response_GetNotifications GetNotifications(Request_GetNotifications request)
        {
            NotificationBL bl = new NotificationBL();
            Response_GetNotifications response = bl.GetNotifications(request, SignedInUserContext);
            return response;
        }


        #endregion

        #region AppSettings 

        /// <summary>
        /// App settings take only the request, so no context is needed to read them.
        /// </summary>
        public Response_GetAppSetting GetAppSetting(Request_GetAppSetting request)
        {
            AppSettingBL bl = new AppSettingBL();
            Response_GetAppSetting response = bl.GetAppSetting(request);
            return response;
        }
        #endregion

        #region DashBoard

        /// <summary>
        /// Dashboard calls are split across five business classes: DashBoardBL for dashboards,
        /// their units and unit order, UserDashBoardBL for per-user lists, order and sharing,
        /// DashBoardNoteBL for notes, RoleDashBoardBL for role links, and DashBoardDetailBL for
        /// adding and removing units.
        /// </summary>
        public Response_GetDashBoard GetDashBoard(Request_GetDashBoard request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_GetDashBoard response = bl.GetDashBoard(request, SignedInUserContext);
            return response;
        }

        public Response_GetDashBoardByGuid GetDashBoardByGuid(Request_GetDashBoardByGuid request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_GetDashBoardByGuid response = bl.GetDashBoardByGuid(request, SignedInUserContext);
            return response;
        }


        /// <summary>
        /// All dashboards come from DashBoardBL, while a user's own dashboards come from
        /// UserDashBoardBL below.
        /// </summary>
        public Response_GetAllDashBoards GetAllDashBoards(Request_GetAllDashBoards request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_GetAllDashBoards response = bl.GetAllDashBoards(request, SignedInUserContext);
            return response;
        }

        public Response_GetUserDashBoards GetUserDashBoards(Request_GetUserDashBoards request)
        {
            UserDashBoardBL bl = new UserDashBoardBL();
            Response_GetUserDashBoards response = bl.GetUserDashBoards(request, SignedInUserContext);
            return response;
        }


        public Response_GetSpecificUserDashBoards GetSpecificUserDashBoards(Request_GetSpecificUserDashBoards request)
        {
            UserDashBoardBL bl = new UserDashBoardBL();
            Response_GetSpecificUserDashBoards response = bl.GetSpecificUserDashBoards(request, SignedInUserContext);
            return response;
        }


        /// <summary>
        /// Reordering a user's dashboards lives in UserDashBoardBL, while reordering units inside a
        /// dashboard, ReorderDashBoardVUs, lives in DashBoardBL.
        /// </summary>
        public Response_ReorderUserDashBoards ReorderUserDashBoards(Request_ReorderUserDashBoards request)
        {
            UserDashBoardBL bl = new UserDashBoardBL();
            Response_ReorderUserDashBoards response = bl.ReorderUserDashBoards(request, SignedInUserContext);
            return response;
        }

        public Response_AddNewDashBoard AddNewDashBoard(Request_AddNewDashBoard request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_AddNewDashBoard response = bl.AddNewDashBoard(request, SignedInUserContext);
            return response;
        }

        public Response_EditDashBoard EditDashBoard(Request_EditDashBoard request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_EditDashBoard response = bl.EditDashBoard(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Deletion calls DashBoardBL alone; user, role and note links are kept by other classes,
        /// so any removal of them must happen inside DeleteDashBoard.
        /// </summary>
        public Response_DeleteDashBoard DeleteDashBoard(Request_DeleteDashBoard request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_DeleteDashBoard response = bl.DeleteDashBoard(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Notes are read, added and deleted through DashBoardNoteBL with the context.
        /// </summary>
        public Response_GetDashBoardNotes GetDashBoardNotes(Request_GetDashBoardNotes request)
        {
            DashBoardNoteBL bl = new DashBoardNoteBL();
            Response_GetDashBoardNotes response = bl.GetDashBoardNotes(request, SignedInUserContext);
            return response;
        }

        public Response_AddNewDashBoardNote AddNewDashBoardNote(Request_AddNewDashBoardNote request)
        {
            DashBoardNoteBL bl = new DashBoardNoteBL();
            Response_AddNewDashBoardNote response = bl.AddNewDashBoardNote(request, SignedInUserContext);
            return response;
        }

        public Response_DeleteDashBoardNote DeleteDashBoardNote(Request_DeleteDashBoardNote request)
        {
            DashBoardNoteBL bl = new DashBoardNoteBL();
            Response_DeleteDashBoardNote response = bl.DeleteDashBoardNote(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Role links to dashboards are listed, detailed, offered for adding, added and deleted,
        /// all through RoleDashBoardBL with the context.
        /// </summary>
        public Response_GetRolesForDashBoard GetRolesForDashBoard(Request_GetRolesForDashBoard request)
        {
            RoleDashBoardBL bl = new RoleDashBoardBL();
            Response_GetRolesForDashBoard response = bl.GetRolesForDashBoard(request, SignedInUserContext);
            return response;
        }

        public Response_GetRoleDashBoards_Details GetRoleDashBoards_Details(Request_GetRoleDashBoards_Details request)
        {
            RoleDashBoardBL bl = new RoleDashBoardBL();
            Response_GetRoleDashBoards_Details response = bl.GetRoleDashBoards_Details(request, SignedInUserContext);
            return response;
        }

        public Response_GetRoleDashBoardsToAdd GetRoleDashBoardsToAdd(Request_GetRoleDashBoardsToAdd request)
        {
            RoleDashBoardBL bl = new RoleDashBoardBL();
            Response_GetRoleDashBoardsToAdd response = bl.GetRoleDashBoardsToAdd(request, SignedInUserContext);
            return response;
        }

        public Response_AddRoleDashBoard AddRoleDashBoard(Request_AddRoleDashBoard request)
        {
            RoleDashBoardBL bl = new RoleDashBoardBL();
            Response_AddRoleDashBoard response = bl.AddRoleDashBoard(request, SignedInUserContext);
            return response;
        }

        public Response_DeleteRoleDashBoard DeleteRoleDashBoard(Request_DeleteRoleDashBoard request)
        {
            RoleDashBoardBL bl = new RoleDashBoardBL();
            Response_DeleteRoleDashBoard response = bl.DeleteRoleDashBoard(request, SignedInUserContext);
            return response;
        }

        public Response_GetDashBoardVisualUnits GetDashBoardVisualUnits(Request_GetDashBoardVisualUnits request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_GetDashBoardVisualUnits response = bl.GetDashBoardVisualUnits(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Adding or removing a unit goes through DashBoardDetailBL, while listing a dashboard's
        /// units uses DashBoardBL.
        /// </summary>
        public Response_AddVisualUnitToDashBoard AddVisualUnitToDashBoard(Request_AddVisualUnitToDashBoard request)
        {
            DashBoardDetailBL bl = new DashBoardDetailBL();
            Response_AddVisualUnitToDashBoard response = bl.AddVisualUnitToDashBoard(request, SignedInUserContext);
            return response;
        }

        public Response_RemoveVisualUnitFromDashBoard RemoveVisualUnitFromDashBoard(Request_RemoveVisualUnitFromDashBoard request)
        {
            DashBoardDetailBL bl = new DashBoardDetailBL();
            Response_RemoveVisualUnitFromDashBoard response = bl.RemoveVisualUnitFromDashBoard(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Sharing and unsharing with a user go through UserDashBoardBL, the class that also lists
        /// each user's dashboards.
        /// </summary>
        public Response_ShareDashBoardUser ShareDashBoardUser(Request_ShareDashBoardUser request)
        {
            UserDashBoardBL bl = new UserDashBoardBL();
            Response_ShareDashBoardUser response = bl.ShareDashBoardUser(request, SignedInUserContext);
            return response;
        }

        public Response_RemoveShareDashBoardUser RemoveShareDashBoardUser(Request_RemoveShareDashBoardUser request)
        {
            UserDashBoardBL bl = new UserDashBoardBL();
            Response_RemoveShareDashBoardUser response = bl.RemoveShareDashBoardUser(request, SignedInUserContext);
            return response;
        }

        /// <summary>
        /// Unit order inside a dashboard is changed through DashBoardBL, which also returns the
        /// dashboard's units.
        /// </summary>
        public Response_ReorderDashBoardVUs ReorderDashBoardVUs(Request_ReorderDashBoardVUs request)
        {
            DashBoardBL bl = new DashBoardBL();
            Response_ReorderDashBoardVUs response = bl.ReorderDashBoardVUs(request, SignedInUserContext);
            return response;
        }
        #endregion
    }
}
