using ValtaTo.DataTransferObjects;

namespace ValtaTo.ServiceLayer
{
    /// <summary>
    /// The service calls the pages make; ServiceClient implements each one by handing it to a
    /// business-layer class.
    /// </summary>
    public interface IService
    {
        Response_UserSignIn UserSignIn(Request_UserSignIn request);
        Response_UserRegister UserRegister(Request_UserRegister request);
        Response_UserConfirmRegistration ConfirmRegistration(Request_UserConfirmRegistration request);
        Response_UserSendConfirmRegistration SendConfirmRegistration(Request_UserSendConfirmRegistration request);
        Response_UserInitiateResetPassword InitiateResetPassword(Request_UserInitiateResetPassword request);
        Response_UserVerifyResetPassword VerifyResetPassword(Request_UserVerifyResetPassword request);
        Response_UserSetNewPassword SetNewPassword(Request_UserSetNewPassword request);
        Response_UserSignOut UserSignOut(Request_UserSignOut request);
        Response_GetRoleInfo GetRoleInfo(Request_GetRoleInfo request);
        Response_GetUserRoles GetUserRoles(Request_GetUserRoles request);
        Response_GetUserGroups GetUserGroups(Request_GetUserGroups request);
        Response_GetUserData GetUser(Request_GetUserData request);
        Response_GetAllUsers GetAllUsers(Request_GetAllUsers request);
        Response_GetUsers_UserStatus GetUsers_UserStatus(Request_GetUsers_UserStatus request);
        Response_GetUsers_Share GetUsers_Share(Request_GetUsers_Share request);
        Response_GetUserAttributes GetUser_Attributes(Request_GetUserAttributes request);
        Response_RejectUser RejectUser(Request_RejectUser request);
        Response_ChangeUserPassword ChangeUserPassword(Request_ChangeUserPassword request);
        Response_EditUser EditUser(Request_EditUser request);
        Response_DeleteUser DeleteUser(Request_DeleteUser request);
        Response_SettingsUserAccount SettingsUserAccount(Request_SettingsUserAccount request);
        Response_SettingsChangePassword SettingsChangePassword(Request_SettingsChangePassword request);
        Response_GetUserVisualUnitsInfo GetUserVisualUnitsInfo(Request_GetUserVisualUnitsInfo request);
        Response_GetSpecificUserVisualUnitInfo GetSpecificUserVisualUnitInfo(Request_GetSpecificUserVisualUnitInfo request);
        Response_SetUserVisualUnit_Collapsed SetUserVisualUnit_Collapsed(Request_SetUserVisualUnit_Collapsed request);
        Response_GetAuditData GetAuditData(Request_GetAuditData request);
        Response_ChangeSettingsEmailNotifications ChangeSettingsEmailNotifications(Request_ChangeSettingsEmailNotifications request);
        Response_GetMetaDataUserAttributesList GetMetaDataUserAttributesList(Request_GetMetaDataUserAttributesList request);
        Response_GetProviders GetProviders(Request_GetProviders request);
        Response_GetProviderInfo GetProviderInfo(Request_GetProviderInfo request);
        Response_GetListeners GetListeners(Request_GetListeners request);
        Response_GetListener GetListener(Request_GetListener request);
        Response_ValidateClientGuids ValidateClientGuids(Request_ValidateClientGuids request);
        Response_UploadFile UploadFile(Request_UploadFile request);
        Response_GetUploadedFiles GetUploadedFiles(Request_GetUploadedFiles request);
        Response_DeleteUploadedFile DeleteUploadedFile(Request_DeleteUploadedFile request);
        Response_GetMetaDataMeasureList GetMetaDataMeasureList(Request_GetMetaDataMeasureList request);
        Response_GetMetaDataDimensionList GetMetaDataDimensionList(Request_GetMetaDataDimensionList request);
        Response_GetMetaDataFilterableList GetMetaDataFilterableList(Request_GetMetaDataFilterableList request);
        Response_GetMetaDataAggregateList GetMetaDataAggregateList(Request_GetMetaDataAggregateList request);
        Response_GetMetaDataValueList GetMetaDataValueList(Request_GetMetaDataValueList request);
        Response_GetMetaDataBinList GetMetaDataBinList(Request_GetMetaDataBinList request);
        Response_SaveUserVisualUnitViewerType SaveUserVisualUnitParams(Request_SaveUserVisualUnitViewerType request);
        Response_RunVisualUnitWithId RunVisualUnitWithId(Request_RunVisualUnitWithId request);
        Response_RunVisualUnitWithParams RunVisualUnitWithParams(Request_RunVisualUnitWithParams request);
        Response_CreateVisualUnit CreateVisualUnit(Request_CreateVisualUnit request);
        Response_CheckEditVisualUnit CheckEditVisualUnit(Request_CheckEditVisualUnit request);
        Response_EditSaveVisualUnit EditSaveVisualUnit(Request_EditSaveVisualUnit request);
        Response_SaveAsNewVisualUnit SaveAsNewVisualUnit(Request_SaveAsNewVisualUnit request);
        Response_ExploreVisualUnit ExploreVisualUnit(Request_ExploreVisualUnit request);
        Response_GetVisualUnit GetVisualUnit(Request_GetVisualUnit request);
        Response_GetAllVisualUnits GetAllVisualUnits(Request_GetAllVisualUnits request);
        Response_DeleteVisualUnit DeleteVisualUnit(Request_DeleteVisualUnit request);
        Response_SaveVURubric SaveVURubric(Request_SaveVURubric request);
        Response_DrillThruVisualUnitWithId DrillThruVisualUnitWithId(Request_DrillThruVisualUnitWithId request);
        Response_PatientLookup PatientLookup(Request_PatientLookup request);
        Response_GetFilterSearchListMetaDataValue GetFilterSearchListMetaDataValue(Request_GetFilterSearchListMetaDataValue request);
        Response_GetDrillThruSets GetDrillThruSets(Request_GetDrillThruSets request);
        Response_SetDrillThruSetDefaultForMeasure SetDrillThruSetDefaultForMeasure(Request_SetDrillThruSetDefaultForMeasure request);
        Response_SaveVUTarget SaveVUTarget(Request_SaveVUTarget request);
        Response_ChangeVUDefaults ChangeVUDefaults(Request_ChangeVUDefaults request);
        Response_ToggleVUInEmailNotifications ToggleVUInEmailNotifications(Request_ToggleVUInEmailNotifications request);
        Response_GetBriefVisualUnitInfo GetBriefVisualUnitInfo(Request_GetBriefVisualUnitInfo request);
        MessageStatus.StatusType AssertContext();
        Response_ContactSupport ContactSupport(Request_ContactSupport request);
        Response_GetInvitees GetInvitees(Request_GetInvitees request);
        Response_SendInvite SendInvite(Request_SendInvite request);
        Response_ReInvite ReInvite(Request_ReInvite request);
        Response_SetUserPreference SetUserPreference(Request_SetUserPreference request);
        Response_GetUserPreference GetUserPreference(Request_GetUserPreference request);
        Response_GetNewNotificationCount GetNewNotificationCount(Request_GetNewNotificationCount request);
        Response_GetNotifications GetNotifications(Request_GetNotifications request);
        Response_GetAppSetting GetAppSetting(Request_GetAppSetting request);
        Response_GetDashBoard GetDashBoard(Request_GetDashBoard request);
        Response_GetDashBoardByGuid GetDashBoardByGuid(Request_GetDashBoardByGuid request);
        Response_GetAllDashBoards GetAllDashBoards(Request_GetAllDashBoards request);
        Response_GetUserDashBoards GetUserDashBoards(Request_GetUserDashBoards request);
        Response_GetSpecificUserDashBoards GetSpecificUserDashBoards(Request_GetSpecificUserDashBoards request);
        Response_ReorderUserDashBoards ReorderUserDashBoards(Request_ReorderUserDashBoards request);
        Response_AddNewDashBoard AddNewDashBoard(Request_AddNewDashBoard request);
        Response_EditDashBoard EditDashBoard(Request_EditDashBoard request);
        Response_DeleteDashBoard DeleteDashBoard(Request_DeleteDashBoard request);
        Response_GetDashBoardNotes GetDashBoardNotes(Request_GetDashBoardNotes request);
        Response_AddNewDashBoardNote AddNewDashBoardNote(Request_AddNewDashBoardNote request);
        Response_DeleteDashBoardNote DeleteDashBoardNote(Request_DeleteDashBoardNote request);
        Response_GetRolesForDashBoard GetRolesForDashBoard(Request_GetRolesForDashBoard request);
        Response_GetRoleDashBoards_Details GetRoleDashBoards_Details(Request_GetRoleDashBoards_Details request);
        Response_GetRoleDashBoardsToAdd GetRoleDashBoardsToAdd(Request_GetRoleDashBoardsToAdd request);
        Response_AddRoleDashBoard AddRoleDashBoard(Request_AddRoleDashBoard request);
        Response_DeleteRoleDashBoard DeleteRoleDashBoard(Request_DeleteRoleDashBoard request);
        Response_GetDashBoardVisualUnits GetDashBoardVisualUnits(Request_GetDashBoardVisualUnits request);
        Response_AddVisualUnitToDashBoard AddVisualUnitToDashBoard(Request_AddVisualUnitToDashBoard request);
        Response_RemoveVisualUnitFromDashBoard RemoveVisualUnitFromDashBoard(Request_RemoveVisualUnitFromDashBoard request);
        Response_ShareDashBoardUser ShareDashBoardUser(Request_ShareDashBoardUser request);
        Response_RemoveShareDashBoardUser RemoveShareDashBoardUser(Request_RemoveShareDashBoardUser request);
        Response_ReorderDashBoardVUs ReorderDashBoardVUs(Request_ReorderDashBoardVUs request);
    }
}
