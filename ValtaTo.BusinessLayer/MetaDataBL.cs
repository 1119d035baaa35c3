// Custom includes
#region CodeFiles
using ValtaTo.DataTransferObjects;
using ValtaTo.DataLayer;
using ValtaTo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace ValtaTo.BusinessLayer
{
    /// <summary>
    /// Business layer for the metadata catalogue: the fields a visual unit is built from, their
    /// aggregates, values and bins, and the providers.
    /// </summary>
    public class MetaDataBL
    {
        #region GetMetaDataMeasureList

        /// <summary>
        /// Method to retrieve the available measures.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataMeasureList</returns>
        public Response_GetMetaDataMeasureList GetMetaDataMeasureList(Request_GetMetaDataMeasureList request)
        {
            Response_GetMetaDataMeasureList response = new Response_GetMetaDataMeasureList();
            try
            {
                response.MetaDataList = GetMetaDataList(new MetaDataDAL().GetMetaDataMeasureList());
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetMetaDataDimensionList

        /// <summary>
        /// Method to retrieve the available dimensions.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataDimensionList</returns>
        public Response_GetMetaDataDimensionList GetMetaDataDimensionList(Request_GetMetaDataDimensionList request)
        {
            Response_GetMetaDataDimensionList response = new Response_GetMetaDataDimensionList();
            try
            {
                response.MetaDataList = GetMetaDataList(new MetaDataDAL().GetMetaDataDimensionList());
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetMetaDataFilterableList

        /// <summary>
        /// Method to retrieve the available fields a visual unit can be filtered by.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataFilterableList</returns>
        public Response_GetMetaDataFilterableList GetMetaDataFilterableList(Request_GetMetaDataFilterableList request)
        {
            Response_GetMetaDataFilterableList response = new Response_GetMetaDataFilterableList();
            try
            {
                response.MetaDataList = GetMetaDataList(new MetaDataDAL().GetMetaDataFilterableList());
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetMetaDataUserAttributesList

        /// <summary>
        /// Method to retrieve the fields shown in the user settings.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataUserAttributesList</returns>
        public Response_GetMetaDataUserAttributesList GetMetaDataUserAttributesList(Request_GetMetaDataUserAttributesList request)
        {
            Response_GetMetaDataUserAttributesList response = new Response_GetMetaDataUserAttributesList();
            try
            {
                response.MetaDataList = GetMetaDataList(new MetaDataDAL().GetMetaDataUserAttributesList());
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetAggregateList

        /// <summary>
        /// Method to retrieve the aggregates of a data type.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataAggregateList</returns>
        public Response_GetMetaDataAggregateList GetAggregateList(Request_GetMetaDataAggregateList request)
        {
            Response_GetMetaDataAggregateList response = new Response_GetMetaDataAggregateList();
            try
            {
                response.AggregateList = new MetaDataDAL().GetMetaDataAggregateList(request.DataType)
                    .Select(a => new DTO_MetaDataAggregate() { Id = a.Id, DataType = a.DataType, AggregateFunction = a.AggregateFunction, Default = a.Default })
                    .ToList();
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetValueList

        /// <summary>
        /// Method to retrieve the values a field can be filtered on, narrowed to display texts
        /// holding FilterValueText, with the personalized value when the field offers it.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataValueList</returns>
        public Response_GetMetaDataValueList GetValueList(Request_GetMetaDataValueList request)
        {
            Response_GetMetaDataValueList response = new Response_GetMetaDataValueList();
            try
            {
                response.ValueList = new MetaDataDAL().GetMetaDataValueList(request.MetaDataId, Helper.HLMetaDataValueType.UserSetting, request.FilterValueText)
                    .Select(v => new DTO_MetaDataValue() { Id = v.Id, MetaDataId = v.MetaDataId, DisplayText = v.DisplayText, Value = v.Value })
                    .ToList();
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetMetaDataBinList

        /// <summary>
        /// Method to retrieve the bins of a field.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetMetaDataBinList</returns>
        public Response_GetMetaDataBinList GetMetaDataBinList(Request_GetMetaDataBinList request)
        {
            Response_GetMetaDataBinList response = new Response_GetMetaDataBinList();
            try
            {
                response.BinList = new MetaDataDAL().GetMetaDataBinList(request.MetaDataId)
                    .Select(b => new DTO_MetaDataBin() { Id = b.Id, Name = b.Name, SqlDataType = b.SqlDataType })
                    .ToList();
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetProviders

        /// <summary>
        /// Method to retrieve the providers whose name holds FindText (all when it is empty).
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetProviders</returns>
        public Response_GetProviders GetProviders(Request_GetProviders request)
        {
            Response_GetProviders response = new Response_GetProviders();
            try
            {
                response.Providers = new MetaDataDAL().GetProviders(request.FindText)
                    .Select(p => new DTO_Provider() { ProviderId = p.ProviderId, FullName = p.FullName })
                    .ToList();
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetProviderInfo

        /// <summary>
        /// Method to retrieve one provider.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <returns>Response_GetProviderInfo</returns>
        public Response_GetProviderInfo GetProviderInfo(Request_GetProviderInfo request)
        {
            Response_GetProviderInfo response = new Response_GetProviderInfo();
            try
            {
                DDTO_Provider provider = new MetaDataDAL().GetProviderInfo(request.ProviderId);
                // The data layer returns an empty provider when none matches.
                if (provider.ProviderId == request.ProviderId)
                {
                    response.Provider = new DTO_Provider() { ProviderId = provider.ProviderId, FullName = provider.FullName };
                    response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
                }
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region GetFilterSearchListMetaDataValue

        /// <summary>
        /// Method to retrieve the values of a field whose Value is one of FilterValues.
        /// </summary>
        /// <param name="request">Request parameter object</param>
        /// <param name="userContext">Service request parameter object</param>
        /// <returns>Response_GetFilterSearchListMetaDataValue</returns>
        public Response_GetFilterSearchListMetaDataValue GetFilterSearchListMetaDataValue(Request_GetFilterSearchListMetaDataValue request, ServiceRequest userContext)
        {
            Response_GetFilterSearchListMetaDataValue response = new Response_GetFilterSearchListMetaDataValue();
            try
            {
                response.ValueList = new MetaDataDAL().GetFilterSearchListMetaDataValue(request.MetaDataId, request.FilterValues);
                response.Status.OperationStatus = ValtaTo.DataTransferObjects.MessageStatus.StatusType.Success;
            }
            catch (Exception err)
            {
                ErrorHandler.Instance.AppHandleError(err);
                throw;
            }
            return response;
        }

        #endregion

        #region Private methods

        private List<DTO_MetaData> GetMetaDataList(List<DDTO_MetaDataForPresentation> metaDataList)
        {
            return metaDataList
                .Select(m => new DTO_MetaData() { FieldKey = m.FieldKey, CategoryName = m.CategoryName, FieldName = m.FieldName, FieldDesc = m.FieldDesc, FieldType = m.FieldType, DataType = m.DataType })
                .ToList();
        }

        #endregion
    }
}
