/*
 * Holds the response objects returned for dashboard, visual unit, lookup, tutorial, export,
 * settings and admin operations, all nested inside ClientDtoResponseObject. Every type that
 * derives from the abstract ClientDtoResponse carries a statusCode and a MessageStatus. The base
 * constructor sets statusCode to failure and creates a fresh status object. Each derived
 * constructor then gives its own payload a non-null starting value: an empty string, list or
 * DataTable, a zero count, or -1 for an identifier. The chart and tutorial shapes are plain nested
 * classes used as members of those responses, and nothing here ever sets a success code.
 */
using System;
using System.Data;
using System.Collections.Generic;

using ValtaTo.DataTransferObjects;
using static ValtaTo.Utilities.Helper;

using ClientDto = ValtaTo.PresentationLayer.ClientDto;

namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// Has no fields and no behaviour of its own. It only scopes the nested types, so callers refer
    /// to them as ClientDtoResponseObject.GetDashBoard, ClientDtoResponseObject.ChartData and so
    /// on.
    /// </summary>
    public class ClientDtoResponseObject
    {
        /// <summary>
        /// The constructor is empty. None of the nested classes needs an outer instance, since C#
        /// nested types are created on their own without one.
        /// </summary>
        public ClientDtoResponseObject()
        {

        }

        /// <summary>
        /// Values are explicit, and failure is 0, so default(ClientDtoStatusCode) and any
        /// unassigned field of this type read as failure. Success is the only value above zero,
        /// while exception and redirect are negative.
        /// </summary>
        public enum ClientDtoStatusCode
        {
            failure = 0,
            success = 1,
            exception = -1,
            redirect = -2
        }

        #region ClientDtoResponse

        /// <summary>
        /// ClientDtoResponse
        /// </summary>
        public abstract class ClientDtoResponse
        {
            /// <summary>
            /// Property statusCode
            /// </summary>
            public ClientDtoResponseObject.ClientDtoStatusCode statusCode { get; set; }

            /// <summary>
            /// Property status
            /// </summary>
            public MessageStatus status { get; set; }

            /// <summary>
            /// constructor
            /// </summary>
            public ClientDtoResponse()
            {
                // Setting failure here means a response returned before anything assigns
                // statusCode reports failure rather than success.
                statusCode = ClientDtoResponseObject.ClientDtoStatusCode.failure;
                // Creating the status object up front lets derived constructors and callers set
                // its members without assigning it first.
                status = new MessageStatus();
            }
        }

        #endregion

        #region User Dashboards

        /// <summary>
        /// new DataTable() has no columns and no rows, so a response that is never filled hands
        /// back an empty table rather than null.
        /// </summary>
        public class GetUserVisualUnitsInfo : ClientDtoResponse
        {
            public DataTable userVisualUnitsInfo { get; set; }

            public GetUserVisualUnitsInfo()
            {
                userVisualUnitsInfo = new DataTable();
            }
        }

        /// <summary>
        /// The same empty-table start as GetUserVisualUnitsInfo, held under the visualUnitsInfo
        /// name.
        /// </summary>
        public class GetDashBoardVUs : ClientDtoResponse
        {
            public DataTable visualUnitsInfo { get; set; }

            public GetDashBoardVUs()
            {
                visualUnitsInfo = new DataTable();
            }
        }

        /// <summary>
        /// The count and the notes string are set independently, and nothing here ties
        /// dashBoardNotesCount to what dashBoardNotesData holds. An unfilled response reports 0 and
        /// an empty string.
        /// </summary>
        public class GetDashBoardNotes : ClientDtoResponse
        {
            public int dashBoardNotesCount { get; set; }
            public string dashBoardNotesData { get; set; }

            public GetDashBoardNotes()
            {
                dashBoardNotesCount = 0;
                dashBoardNotesData = string.Empty;
            }
        }

        /// <summary>
        /// The new note comes back as a single string, empty until filled.
        /// </summary>
        public class AddNewDashBoardNote : ClientDtoResponse
        {
            public string rowNewDashBoardNote { get; set; }

            public AddNewDashBoardNote()
            {
                rowNewDashBoardNote = string.Empty;
            }
        }

        /// <summary>
        /// Adds no payload. The outcome of this operation travels only in the inherited statusCode
        /// and status, as it does for every other empty response type in this file.
        /// </summary>
        public class DeleteDashBoardNote : ClientDtoResponse
        {

        }

        #endregion

        #region User Dashboards Options

        /// <summary>
        /// Pairs the list of dashboards with the id of the current one. The table starts with no
        /// columns, and the id starts at -1.
        /// </summary>
        public class GetUserDashBoards : ClientDtoResponse
        {
            public int currentDashBoardId { get; set; }
            public DataTable userDashBoards { get; set; }

            public GetUserDashBoards()
            {
                // -1 is outside the range of a real count or a typical row id. A reader can tell
                // that this id was never filled, as long as real dashboard ids are never -1.
                currentDashBoardId = -1;
                userDashBoards = new DataTable();
            }
        }

        /// <summary>
        /// Name and description both start as empty strings, so an unfilled response yields blank
        /// text rather than null.
        /// </summary>
        public class GetDashBoard : ClientDtoResponse
        {
            public string dashBoardName { get; set; }
            public string dashBoardDescription { get; set; }

            public GetDashBoard()
            {
                dashBoardName = string.Empty;
                dashBoardDescription = string.Empty;
            }

        }

        public class ViewDashBoard : ClientDtoResponse
        {
            /// <summary>
            /// The identifier is held as a string, not a Guid, so an unfilled response carries an
            /// empty string rather than Guid.Empty.
            /// </summary>
            public string dashBoardGuid { get; set; }

            public ViewDashBoard()
            {
                dashBoardGuid = string.Empty;
            }
        }

        /// <summary>
        /// Like ViewDashBoard, the created dashboard is identified by a string that starts empty.
        /// </summary>
        public class AddNewDashBoard : ClientDtoResponse
        {
            public string dashBoardGuid { get; set; }

            public AddNewDashBoard()
            {
                dashBoardGuid = string.Empty;
            }
        }

        public class EditDashBoard : ClientDtoResponse
        {
        }

        /// <summary>
        /// The count starts at -1 rather than 0. A count that was never filled can therefore be
        /// told apart from a real count of zero.
        /// </summary>
        public class CheckDeleteDashBoard : ClientDtoResponse
        {
            public int deleteUserDashBoardsCount { get; set; }

            public CheckDeleteDashBoard()
            {
                deleteUserDashBoardsCount = -1;
            }

        }

        public class DeleteDashBoard : ClientDtoResponse
        {
        }

        /// <summary>
        /// Carries its result as ready-made markup in a string, empty until filled.
        /// </summary>
        public class GetUsers_Share : ClientDtoResponse
        {
            public string userDataAsHtml { get; set; }

            public GetUsers_Share()
            {
                userDataAsHtml = string.Empty;
            }
        }

        /// <summary>
        /// Sharing and unsharing report only through the inherited status members.
        /// ShareDashBoardUser and RemoveShareDashBoardUser declare nothing of their own.
        /// </summary>
        public class ShareDashBoardUser : ClientDtoResponse
        {
        }

        public class RemoveShareDashBoardUser : ClientDtoResponse
        {
        }

        public class ReorderUserDashBoards : ClientDtoResponse
        { 
        }

        #endregion

        #region Expanded / Collapsed Visual Unit

        /// <summary>
        /// Returns the info for one visual unit as a DataTable, which starts with no columns.
        /// </summary>
        public class DoExpColVisualUnit : ClientDtoResponse
        {
            public DataTable specificUserVisualUnitInfo { get; set; }

            public DoExpColVisualUnit()
            {
                specificUserVisualUnitInfo = new DataTable();
            }
        }

        #endregion

        #region Visual Unit CRUD

        /// <summary>
        /// The list element type comes through the ClientDto alias declared in the using lines. The
        /// list starts empty, so an unfilled response yields zero entries rather than null.
        /// </summary>
        public class GetAllVisualUnits : ClientDtoResponse
        {
            public List<ClientDto.BriefVisualUnitInfo> visualUnitInfo { get; set; }

            public GetAllVisualUnits()
            {
                visualUnitInfo = new List<ClientDto.BriefVisualUnitInfo>();
            }
        }

        /// <summary>
        /// Returns the new unit's id, the isSingleVU flag and markup for the unit. Unfilled, these
        /// read -1, false and an empty string.
        /// </summary>
        public class CreatVisualUnit : ClientDtoResponse
        {
            public int newVisualUnitId { get; set; }
            public bool isSingleVU { get; set; }

            public string visualUnitInfoAsHtml { get; set; }

            public CreatVisualUnit()
            {
                newVisualUnitId = -1;
                isSingleVU = false;
                visualUnitInfoAsHtml = string.Empty;
            }

        }

        /// <summary>
        /// Adds a message string beside the flag and the markup. All three start false or empty.
        /// </summary>
        public class AddExistingVisualUnit : ClientDtoResponse
        {
            public bool isSingleVU { get; set; }

            public string visualUnitInfoAsHtml { get; set; }

            public string addVisualUnit_Message { get; set; }

            public AddExistingVisualUnit()
            {
                isSingleVU = false;
                visualUnitInfoAsHtml = string.Empty;
                addVisualUnit_Message = string.Empty;
            }
        }

        public class RemoveVisualUnitFromDashBoard : ClientDtoResponse
        { 
        }

        public class DeleteVisualUnit : ClientDtoResponse
        {
        }

        /// <summary>
        /// Both counts start at 0. Unlike the -1 starts elsewhere in this file, an unfilled
        /// response cannot be told apart from one that really found no users or dashboards.
        /// </summary>
        public class CheckEditSaveVisualUnit : ClientDtoResponse
        {
            public int usersUsingVUs { get; set; }
            public int dashBoardsUsingVUs { get; set; }

            public CheckEditSaveVisualUnit()
            {
                usersUsingVUs = 0;
                dashBoardsUsingVUs = 0;
            }
        }

        public class EditSaveVisualUnit : ClientDtoResponse
        {
            /// <summary>
            /// vuDetails is created at construction, so its members can be read or set without a
            /// null check on vuDetails itself.
            /// </summary>
            public DTO_VisualUnit vuDetails { get; set; }

            public string tooltipContent { get; set; }

            public EditSaveVisualUnit()
            {
                vuDetails = new DTO_VisualUnit();
                tooltipContent = string.Empty;
            }
        }

        /// <summary>
        /// Mirrors CreatVisualUnit and adds viewerType, which starts at grid.
        /// </summary>
        public class SaveAsNewVisualUnit : ClientDtoResponse
        {
            public int newVisualUnitId { get; set; }
            public bool isSingleVU { get; set; }

            public string visualUnitInfoAsHtml { get; set; }

            public VisualUnitViewerType viewerType { get; set; }

            public SaveAsNewVisualUnit()
            {
                newVisualUnitId = -1;
                isSingleVU = false;
                visualUnitInfoAsHtml = string.Empty;
                viewerType = VisualUnitViewerType.grid;
            }

        }

        #endregion

        #region Explore Visual Unit

        /// <summary>
        /// The temporary unit id starts at -1, the same unfilled marker used for the other id
        /// members in this file.
        /// </summary>
        public class ExploreVisualUnit : ClientDtoResponse
        {
            public int tempVisualUnitId { get; set; }

            public ExploreVisualUnit()
            {
                tempVisualUnitId = -1;
            }
        }

        #endregion

        #region Run VU

        /// <summary>
        /// Carries the rendered grid, its paging, its sort state and the chart options for one run.
        /// Every list and string starts empty and every count starts at zero or one, so a caller
        /// can read any member of an unfilled response without a null check.
        /// </summary>
        public class RunVisualUnitWithId : ClientDtoResponse
        {
            public DTO_VisualUnit vuDetails { get; set; }
            public string dataDisplayAsHtml { get; set; }
            public string actionsDisplayAsHtml { get; set; }
            public string paramsActionsDisplayAsHtml { get; set; }
            public int totalRows { get; set; }
            public VisualUnitViewerType viewerType { get; set; }
            public int pageNumber { get; set; }
            public int pageSize { get; set; }
            public int totalPages { get; set; }
            public bool isSingleVU { get; set; }
            public string chartVariationType { get; set; }
            public List<VisualUnitViewerType> availableChartTypes { get; set; }
            public List<ClientDto.DrillThruDP> drillThruDPList{ get; set; }
            public List<ClientDto.SortColDP> sortColumnList { get; set; }
            public string sortColumn { get; set; }
            public string sortOrder { get; set; }
            public bool userSpecific { get; set; }
            
            public RunVisualUnitWithId()
            {
                vuDetails = new DTO_VisualUnit();
                dataDisplayAsHtml = string.Empty;
                actionsDisplayAsHtml = string.Empty;
                paramsActionsDisplayAsHtml = string.Empty;
                totalRows = 0;
                viewerType = VisualUnitViewerType.grid;
                // The paging defaults describe page 1 of 1 at 10 rows per page with 0 rows.
                // Nothing here derives totalPages from totalRows and pageSize, so whatever fills
                // them must keep them consistent. For example, 25 rows at 10 per page should
                // report totalPages 3.
                pageNumber = 1;
                pageSize = 10;
                totalPages = 1;
                isSingleVU = false;
                chartVariationType = string.Empty;
                availableChartTypes = new List<VisualUnitViewerType>();
                drillThruDPList = new List<ClientDto.DrillThruDP>();
                sortColumnList = new List<ClientDto.SortColDP>();
                sortColumn = string.Empty;
                sortOrder = string.Empty;
                // userSpecific starts false. It is one of three members that
                // RunVisualUnitWithParams does not declare; the others are actionsDisplayAsHtml
                // and drillThruDPList.
                userSpecific = false;
            }
        }


        /// <summary>
        /// Has the same shape and starting values as RunVisualUnitWithId, minus
        /// actionsDisplayAsHtml, drillThruDPList and userSpecific.
        /// </summary>
        public class RunVisualUnitWithParams : ClientDtoResponse
        {
            public DTO_VisualUnit vuDetails { get; set; }
            public string dataDisplayAsHtml { get; set; }
            public string paramsActionsDisplayAsHtml { get; set; }
            public int totalRows { get; set; }
            public VisualUnitViewerType viewerType { get; set; }
            public int pageNumber { get; set; }
            public int pageSize { get; set; }
            public int totalPages { get; set; }
            public bool isSingleVU { get; set; }
            public string chartVariationType { get; set; }
            public List<VisualUnitViewerType> availableChartTypes { get; set; }
            public List<ClientDto.SortColDP> sortColumnList { get; set; }
            /// <summary>
            /// Sort column and order are plain strings that start empty. Nothing in this class
            /// limits what values they may take.
            /// </summary>
            public string sortColumn { get; set; }
            public string sortOrder { get; set; }

            public RunVisualUnitWithParams()
            {
                vuDetails = new DTO_VisualUnit();
                dataDisplayAsHtml = string.Empty;
                paramsActionsDisplayAsHtml = string.Empty;
                totalRows = 0;
                viewerType = VisualUnitViewerType.grid;
                pageNumber = 1;
                pageSize = 10;
                totalPages = 1;
                isSingleVU = false;
                chartVariationType = string.Empty;
                availableChartTypes = new List<VisualUnitViewerType>();
                sortColumnList = new List<ClientDto.SortColDP>();
                sortColumn = string.Empty;
                sortOrder = string.Empty;
            }
        }

        /// <summary>
        /// Unlike the two grid run responses, viewerType starts at barChart rather than grid, and
        /// displayChart starts false.
        /// </summary>
        public class RunVisualUnitChart : ClientDtoResponse
        {
            public bool displayChart { get; set; }
            public DTO_VisualUnit vuDetails { get; set; }
            public string actionsDisplayAsHtml { get; set; }
            public string paramsActionsDisplayAsHtml { get; set; }
            public int totalRows { get; set; }
            public VisualUnitViewerType viewerType { get; set; }
            public List<VisualUnitViewerType> availableChartTypes { get; set; }
            public string chartVariationType { get; set; }
            /// <summary>
            /// The constructor builds the whole chart tree: ChartData creates its axes and series
            /// list. So chartData.xAxis.category and chartData.dataSeries are non-null even on an
            /// unfilled response.
            /// </summary>
            public ChartData chartData { get; set; }
            public string exportChartFullUrl { get; set; }
            public string maxCategoriesMessage { get; set; }
            /// <summary>
            /// The filters are kept both as structured ChartFilter entries and as a markup string.
            /// The two are set separately and nothing here keeps them in step.
            /// </summary>
            public List<ChartFilter> filterList { get; set; }
            public string filterListAsHtml { get; set; }
            public List<ClientDto.DrillThruDP> drillThruDPList { get; set; }
            public DTO_ChartSwitch chartSwitch { get; set; }

            public RunVisualUnitChart()
            {
                displayChart = false;
                vuDetails = new DTO_VisualUnit();
                actionsDisplayAsHtml = string.Empty;
                paramsActionsDisplayAsHtml = string.Empty;
                totalRows = 0;
                viewerType = VisualUnitViewerType.barChart;
                availableChartTypes = new List<VisualUnitViewerType>();
                chartVariationType = string.Empty;
                chartData = new ChartData();
                exportChartFullUrl = string.Empty;
                maxCategoriesMessage = string.Empty;
                filterList = new List<ChartFilter>();
                filterListAsHtml = string.Empty;
                drillThruDPList = new List<ClientDto.DrillThruDP>();
                chartSwitch = new DTO_ChartSwitch();
            }
        }

        /// <summary>
        /// Does not derive from ClientDtoResponse and has no status of its own. It only describes
        /// chart content inside RunVisualUnitChart.
        /// </summary>
        public class ChartData
        {
            public string legendTitle { get; set; }
            public ChartDataXAxis xAxis { get; set; }
            public ChartDataYAxis yAxis { get; set; }
            /// <summary>
            /// Each series in this list carries its own data values. The constructor starts it
            /// empty rather than null.
            /// </summary>
            public List<ChartDataSeries> dataSeries { get; set; }

            public ChartData()
            {
                legendTitle = string.Empty;
                xAxis = new ChartDataXAxis();
                yAxis = new ChartDataYAxis();
                dataSeries = new List<ChartDataSeries>();
            }
        }

        public class ChartDataXAxis
        {
            public string title { get; set; }
            /// <summary>
            /// The x-axis categories are plain strings, and the list starts empty.
            /// </summary>
            public List<string> category { get; set; }

            public ChartDataXAxis()
            {
                title = string.Empty;
                category = new List<string>();
            }
        }

        /// <summary>
        /// The y-axis holds only a title, with no category list like the x-axis has.
        /// </summary>
        public class ChartDataYAxis
        {
            public string title { get; set; }

            public ChartDataYAxis()
            {
                title = string.Empty;
            }
        }

        /// <summary>
        /// A series has a name, a group string and a list of doubles, all starting empty.
        /// </summary>
        public class ChartDataSeries
        {
            public string name { get; set; }
            public string group { get; set; }
            /// <summary>
            /// Nothing here checks that this list has as many values as xAxis.category has entries,
            /// so any pairing of values to categories is left to whatever fills them.
            /// </summary>
            public List<double> data { get; set; }

            public ChartDataSeries()
            {
                name = string.Empty;
                group = string.Empty;
                data = new List<double>();
            }
        }

        /// <summary>
        /// Holds a filter's value in two forms, raw and display, and each both as a single string
        /// and as a list. The starting DTO_VisualUnitDetail gives filterVUDetail a non-null value.
        /// </summary>
        public class ChartFilter
        {
           public DTO_VisualUnitDetail filterVUDetail { get; set; }
           public string rawValue { get; set; }
           public List<string> rawValueList { get; set; }
           public string displayValue { get; set; }
           /// <summary>
           /// Nothing here keeps displayValueList the same length as rawValueList or matched entry
           /// for entry.
           /// </summary>
           public List<string> displayValueList { get; set; }

           public ChartFilter()
            {
                filterVUDetail = new DTO_VisualUnitDetail();
                rawValue = string.Empty;
                rawValueList = new List<string>();
                displayValue = string.Empty;
                displayValueList = new List<string>();
            }
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Sections, images and notes are returned as strings, beside a structured
        /// tutorialStructure that is created empty.
        /// </summary>
        public class GetTutorialContent : ClientDtoResponse
        {
            public string tutorialSections { get; set; }
            public string tutorialImages { get; set; }
            public string tutorialNotes { get; set; }
            public TutorialContent tutorialStructure { get; set; }

            public GetTutorialContent()
            {
                tutorialSections = string.Empty;
                tutorialImages = string.Empty;
                tutorialNotes = string.Empty;
                tutorialStructure = new TutorialContent();
            }
        }

        /// <summary>
        /// The root of the tutorial tree: a list of sections, each holding a list of slides.
        /// </summary>
        public class TutorialContent
        {
            public List<TutorialSection> sections { get; set; }
            public TutorialContent()
            {
                sections = new List<TutorialSection>();
            }
        }

        public class TutorialSection
        {
            /// <summary>
            /// The id is not set in the constructor, so it starts at the int default of 0.
            /// </summary>
            public int id { get; set; }
            public List<TutorialSlide> slides { get; set; }
            public TutorialSection()
            {
                slides = new List<TutorialSlide>();
            }

        }

        /// <summary>
        /// A slide holds only an id, which also starts at 0.
        /// </summary>
        public class TutorialSlide
        {
            public int id { get; set; }
        }

        #endregion


        #region Lookup Data

        public class GetVisualUnitParameters : ClientDtoResponse
        {
            /// <summary>
            /// The parameters come back as a whole DTO_VisualUnit, created at construction so the
            /// member is never null.
            /// </summary>
            public DTO_VisualUnit vuParams { get; set; }

            public GetVisualUnitParameters()
            {
                vuParams = new DTO_VisualUnit();
            }
        }

        /// <summary>
        /// Measure, filterable and dimension lookups all return List&lt;DTO_MetaData&gt;, each
        /// starting empty. Aggregates and bins use their own DTO types.
        /// </summary>
        public class GetMeasureList : ClientDtoResponse
        {
            public List<DTO_MetaData> measureList { get; set; }

            public GetMeasureList()
            {
                measureList = new List<DTO_MetaData>();
            }
        }

        public class GetAggregateList : ClientDtoResponse
        {
            public List<DTO_MetaDataAggregate> aggregateList { get; set; }

            public GetAggregateList()
            {
                aggregateList = new List<DTO_MetaDataAggregate>();
            }
        }

        public class GetFilterableList : ClientDtoResponse
        {
            public List<DTO_MetaData> filterableList { get; set; }

            public GetFilterableList()
            {
                filterableList = new List<DTO_MetaData>();
            }
        }

        /// <summary>
        /// totalValuesCount is stored separately from filterValueList, and nothing here ties it to
        /// filterValueList.Count.
        /// </summary>
        public class GetFilterValueList : ClientDtoResponse
        {
            public int totalValuesCount { get; set; }
            public List<DTO_MetaDataValue> filterValueList { get; set; }

            public GetFilterValueList()
            {
                filterValueList = new List<DTO_MetaDataValue>();
                totalValuesCount = 0;
            }
        }

        public class GetDimensionList : ClientDtoResponse
        {
            public List<DTO_MetaData> dimensionList { get; set; }

            public GetDimensionList()
            {
                dimensionList = new List<DTO_MetaData>();
            }
        }

        public class GetBinList : ClientDtoResponse
        {
            public List<DTO_MetaDataBin> binList { get; set; }

            public GetBinList()
            {
                binList = new List<DTO_MetaDataBin>();
            }
        }

        /// <summary>
        /// Notification messages come back as a list that starts empty.
        /// </summary>
        public class GetNotifications : ClientDtoResponse
        {
            public List<DTO_NotificationMessage> notificationMessages { get; set; }

            public GetNotifications()
            {
                notificationMessages = new List<DTO_NotificationMessage>();
            }
        }

        #endregion

        #region Save VU Rubric
        public class SaveVURubric : ClientDtoResponse
        {

        }
        #endregion

        #region Send Request

        public class Invitees : ClientDtoResponse
        {
        }
        #endregion

        #region User

        public class UserAccount : ClientDtoResponse
        {
        }
        #endregion

        #region User Attribute

        public class UserAttribute : ClientDtoResponse
        {
        }
        #endregion

        #region Drill Thru Visual Unit

        /// <summary>
        /// Returns drill-through markup in three strings, a row count and five permission flags.
        /// The constructor sets only two of the flags, but the other three also start false because
        /// that is the C# default for bool, so all five begin false.
        /// </summary>
        public class DrillThruVisualUnitWithId : ClientDtoResponse
        {
            public int rowCount { get; set; }
            public string drillThruDataAsHtml { get; set; }
            public string drillThruInfoAsHtml { get; set; }
            public string drillThruSetAsHtml { get; set; }

            public bool allowAssignDrillView { get; set; }

            public bool allowDataExport { get; set; }

            public bool allowPatientLookup { get; set; }

            public bool allowDataFix { get; set; }

            public bool allowUserNote { get; set; }

            public DrillThruVisualUnitWithId()
            {
                rowCount = 0;
                drillThruDataAsHtml = string.Empty;
                drillThruInfoAsHtml = string.Empty;
                drillThruSetAsHtml = string.Empty;
                allowAssignDrillView = false;
                allowDataExport = false;
            }
        }

        /// <summary>
        /// Reports the exported row count and a relative path to the written file, 0 and empty
        /// until filled. ExportVUData has the same two members.
        /// </summary>
        public class ExportVUDrillThruData : ClientDtoResponse
        {
            public int rowCount { get; set; }
            public string relativePathFileName { get; set; }
            public ExportVUDrillThruData()
            {
                rowCount = 0;
                relativePathFileName = string.Empty;
            }
        }

        public class ExportVUData : ClientDtoResponse
        {
            public int rowCount { get; set; }
            public string relativePathFileName { get; set; }
            public ExportVUData()
            {
                rowCount = 0;
                relativePathFileName = string.Empty;
            }
        }

        /// <summary>
        /// Returns its lookup result as a markup string that starts empty.
        /// </summary>
        public class PatientLookup : ClientDtoResponse
        {
            public string patientDataAsHtml { get; set; }

            public PatientLookup()
            {
                patientDataAsHtml = string.Empty;
            }
        }

        #endregion

        #region Admin

        #region User Platform

        /// <summary>
        /// Roles and groups come back as DataTables that start with no columns.
        /// </summary>
        public class GetRoles : ClientDtoResponse
        {
            public DataTable userRolesData { get; set; }

            public GetRoles()
            {
                userRolesData = new DataTable();
            }
        }

        public class GetGroups : ClientDtoResponse
        {
            public DataTable userGroupsData { get; set; }

            public GetGroups()
            {
                userGroupsData = new DataTable();
            }
        }

        /// <summary>
        /// Returns the users both as a markup string and as a list of DTO_User, plus a separate
        /// count. All three start empty or 0, and nothing here ties them together.
        /// </summary>
        public class GetUsersByStatus : ClientDtoResponse
        {
            public int usersCount { get; set; }
            public string usersTableData { get; set; }
            public List<DTO_User> usersData { get; set; }

            public GetUsersByStatus()
            {
                usersCount = 0;
                usersTableData = string.Empty;
                usersData = new List<DTO_User>();
            }
        }

        /// <summary>
        /// The total count is kept apart from providersData, so it can describe more providers than
        /// the list holds.
        /// </summary>
        public class FindProviders : ClientDtoResponse
        {
            public int totalProvidersCount { get; set; }
            public List<DTO_Provider> providersData { get; set; }

            public FindProviders()
            {
                totalProvidersCount = 0;
                providersData = new List<DTO_Provider>();
            }
        }

        public class GetUserAttributes : ClientDtoResponse
        {
            public List<DTO_MetaData> userAttributesFieldList { get; set; }
            /// <summary>
            /// Field definitions and their values travel in two parallel lists, both starting
            /// empty.
            /// </summary>
            public List<DTO_GetUserAttributesValues> userAttributesValueList { get; set; }

            public GetUserAttributes()
            {
                userAttributesFieldList = new List<DTO_MetaData>();
                userAttributesValueList = new List<DTO_GetUserAttributesValues>();
            }

        }

        public class GetUserSavedAttributes : ClientDtoResponse
        {
            public List<DTO_UserAttribute> userSavedAttributes { get; set; }
            public int providerId { get; set; }
            public string providerFullName { get; set; }

            public GetUserSavedAttributes()
            {
                userSavedAttributes = new List<DTO_UserAttribute>();
                // The provider id starts at -1 and the name starts empty, so a response with no
                // provider filled in carries those values.
                providerId = -1;
                providerFullName = string.Empty;
            }
        }

        /// <summary>
        /// Approve, reject, delete and password-change report only through the inherited status
        /// members.
        /// </summary>
        public class ApproveUserAccount : ClientDtoResponse
        {
        }

        public class RejectUserAccount : ClientDtoResponse
        {
        }

        public class DeleteUserAccount : ClientDtoResponse
        { 
        }

        public class ChangeUserPassword : ClientDtoResponse
        {
        }

        #endregion

        #region User Insight

        public class FilterSearchListMetaDataValue : ClientDtoResponse
        {
            /// <summary>
            /// The matching values come back as a list that starts empty.
            /// </summary>
            public List<DTO_MetaDataValue> metaDataValues { get; set; }

            public FilterSearchListMetaDataValue()
            {
                metaDataValues = new List<DTO_MetaDataValue>();
            }

        }

        #endregion

        #region Dashboard (Role)

        public class GetRoleDashBoards : ClientDtoResponse
        {
            /// <summary>
            /// The role dashboards arrive as a string with a separate count, starting at "" and 0.
            /// </summary>
            public string roleDashBoardsData { get; set; }
            public int roleDashBoardsCount { get; set; }

            public GetRoleDashBoards()
            {
                roleDashBoardsData = string.Empty;
                roleDashBoardsCount = 0;
            }
        }

        #endregion

        #region Audit

        public class GetAuditData : ClientDtoResponse
        {
            /// <summary>
            /// The audit result is one markup string, empty until filled.
            /// </summary>
            public string auditDataAsHtml { get; set; }

            public GetAuditData()
            {
                auditDataAsHtml = string.Empty;
            }
        }

        #endregion

        #region Dashboard (User)

        public class GetReorderDashBoardVUs : ClientDtoResponse
        {
            /// <summary>
            /// The units to reorder are returned as markup with a count, starting at "" and 0. The
            /// reorder itself, ReorderDashBoardVUs, returns only status.
            /// </summary>
            public string vuDataAsHtml { get; set; }
            public int vuCount { get; set; }

            public GetReorderDashBoardVUs()
            {
                vuDataAsHtml = string.Empty;
                vuCount = 0;
            }
        }

        public class ReorderDashBoardVUs : ClientDtoResponse
        {
        }

        #endregion

        #region Visual Unit Management

        public class SetDrillThruSetDefaultForMeasure : ClientDtoResponse
        {
        }

        public class GetUploadedFiles : ClientDtoResponse
        {
            /// <summary>
            /// The uploaded files come back as markup with a file count, starting at "" and 0.
            /// </summary>
            public string uploadedFilesAsHtml { get; set; }
            public int fileCount { get; set; }

            public GetUploadedFiles()
            {
                uploadedFilesAsHtml = string.Empty;
                fileCount = 0;
            }
        }

        public class DeleteUploadedFile : ClientDtoResponse
        {
        }

        public class SaveVUTarget : ClientDtoResponse
        {
        }

        public class ChangeVUDefaults : ClientDtoResponse
        {
        }

        #endregion

        #endregion

        #region Change Settings
        /// <summary>
        /// Both settings responses, ChangeSettingsEmailNotifications and
        /// ToggleVUInEmailNotifications, report only through the inherited statusCode and status.
        /// </summary>
        public class ChangeSettingsEmailNotifications : ClientDtoResponse
        {
        }

        public class ToggleVUInEmailNotifications : ClientDtoResponse
        {
        }
        #endregion
    }
}
