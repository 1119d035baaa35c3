using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Visual units, metadata, drill-through, rubrics, targets and the patient look-up, through
    /// ServiceClient with Root signed in, over the seed exams (db/03_seed.sql).
    /// The engine's aggregates are checked against SQL of their own over the same rows.
    /// </summary>
    public class VisualUnitsTests
    {
        private const MessageStatus.StatusType Success = MessageStatus.StatusType.Success;
        private const int ExamCount = 1, TurnaroundTime = 2, Modality = 3, PatientType = 4, ExamDate = 5, YearBin = 1;

        /// <summary>The rows of the columns, each as "a|b", sorted.</summary>
        private static List<string> Rows(DataTable table, params string[] columns)
        {
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c], CultureInfo.InvariantCulture)))).OrderBy(s => s).ToList();
        }

        private static List<string> Seed(string sql)
        {
            Database db = DatabaseFactory.CreateDatabase();
            DataTable table = db.ExecuteDataSet(db.GetSqlStringCommand(sql)).Tables[0];
            return Rows(table, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
        }

        private static DTO_VisualUnitDetail Detail(int metaDataId, int binId = 0)
        {
            DTO_VisualUnitDetail detail = new DTO_VisualUnitDetail { MetaDataId = metaDataId };
            detail.MetaDataBin.Id = binId;
            return detail;
        }

        private static DTO_VisualUnit Get(ServiceClient client, int visualUnitId)
        {
            return client.GetVisualUnit(new Request_GetVisualUnit { VisualUnitId = visualUnitId }).VisualUnit;
        }

        private static List<int> AllIds(ServiceClient client)
        {
            return Helper.GetDataSetRows(client.GetAllVisualUnits(new Request_GetAllVisualUnits()).VisualUnits).Cast<DataRow>().Select(r => Helper.ConvertToInt32(r["Id"])).ToList();
        }

        [Fact]
        public void CreateVisualUnit_RunsTheDefaultMeasureByTheDefaultDimensionInTheUsersViewer()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            int id = client.CreateVisualUnit(new Request_CreateVisualUnit()).TempVisualUnitId;

            Response_RunVisualUnitWithId run = client.RunVisualUnitWithId(new Request_RunVisualUnitWithId { VisualUnitId = id, ViewerType = Helper.VisualUnitViewerType.ColumnChart, ChartSwitch = new DTO_ChartSwitch() });
            Assert.Equal(Success, run.Status.OperationStatus);
            Assert.Equal(Seed("SELECT Modality, COUNT(*) FROM Exam GROUP BY Modality"), Rows(run.VisualUnitData.Tables[0], "Modality", "Total Exam Count"));
            Assert.Equal(Helper.VisualUnitViewerType.ColumnChart, run.ViewerType);

            Assert.Equal(Success, client.SaveUserVisualUnitParams(new Request_SaveUserVisualUnitViewerType { VisualUnitId = id, UpdateViewerType = Helper.VisualUnitViewerType.LineChart }).Status.OperationStatus);
            Assert.Equal(Helper.VisualUnitViewerType.LineChart, client.RunVisualUnitWithId(new Request_RunVisualUnitWithId { VisualUnitId = id }).ViewerType);
        }

        [Fact]
        public void RunVisualUnitWithParams_AggregatesBinnedByTheFilteredRows()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            DTO_VisualUnit visualUnit = new DTO_VisualUnit();
            visualUnit.XAxisList.Add(Detail(ExamDate, YearBin));
            visualUnit.MeasureList.Add(new DTO_VisualUnitDetail { MetaDataId = TurnaroundTime, AggregateFunction = Helper.HLAggregateFunction.Average });
            visualUnit.FilterableList.Add(new DTO_VisualUnitDetail { MetaDataId = PatientType, FilterValue = "Inpatient, Outpatient" });
            visualUnit.FilterableList.Add(new DTO_VisualUnitDetail { MetaDataId = Modality, FilterValueListId = 1 });    // CT, by its SqlFilter

            Response_RunVisualUnitWithParams run = client.RunVisualUnitWithParams(new Request_RunVisualUnitWithParams { VisualUnit = visualUnit });
            Assert.Equal(Seed("SELECT YEAR(ExamDate), AVG(TurnaroundMinutes) FROM Exam WHERE PatientType IN ('Inpatient', 'Outpatient') AND Modality = 'CT' GROUP BY YEAR(ExamDate)"),
                Rows(run.VisualUnitData.Tables[0], "Exam Date (Year)", "Average Turnaround Time"));
        }

        [Fact]
        public void EditSaveAndSaveAsNew_StoreTheDefinitionAndListOnlyTheSavedUnit()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            int id = client.CreateVisualUnit(new Request_CreateVisualUnit()).TempVisualUnitId;
            DTO_VisualUnit visualUnit = Get(client, id);
            visualUnit.Name = "Exams by modality and year";
            visualUnit.YAxisList.Add(Detail(ExamDate, YearBin));
            Assert.Equal(Success, client.EditSaveVisualUnit(new Request_EditSaveVisualUnit { VisualUnitId = id, VisualUnit = visualUnit }).Status.OperationStatus);

            DTO_VisualUnit edited = Get(client, id);
            Assert.Equal("Year", edited.YAxisList.Single().MetaDataBin.Name);
            Assert.Equal(visualUnit.Name, Helper.GetDataSetFieldValue(client.GetBriefVisualUnitInfo(new Request_GetBriefVisualUnitInfo { VisualUnitId = id }).VisualUnitInfo, "Name"));

            int newId = client.SaveAsNewVisualUnit(new Request_SaveAsNewVisualUnit { VisualUnit = edited }).NewVisualUnitId;
            Assert.Contains(newId, AllIds(client));
            Assert.DoesNotContain(id, AllIds(client));
            Response_RunVisualUnitWithId run = client.RunVisualUnitWithId(new Request_RunVisualUnitWithId { VisualUnitId = newId, ViewerType = Helper.VisualUnitViewerType.Table });
            Assert.Equal(Seed("SELECT Modality, YEAR(ExamDate), COUNT(*) FROM Exam GROUP BY Modality, YEAR(ExamDate)"), Rows(run.VisualUnitData.Tables[0], "Modality", "Exam Date (Year)", "Total Exam Count"));
        }

        [Fact]
        public void DeleteVisualUnit_ChecksTheOtherDashboardsThenDeletes()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            int dashBoardId = client.AddNewDashBoard(new Request_AddNewDashBoard { DashBoardName = "VU " + Guid.NewGuid().ToString("N"), DashBoardDescription = "" }).DashBoardId;
            DTO_VisualUnit visualUnit = Get(client, client.CreateVisualUnit(new Request_CreateVisualUnit()).TempVisualUnitId);
            int id = client.SaveAsNewVisualUnit(new Request_SaveAsNewVisualUnit { DashBoardId = dashBoardId, VisualUnit = visualUnit }).NewVisualUnitId;
            Assert.Equal(1, Helper.GetDataSetRowCount(client.GetUserVisualUnitsInfo(new Request_GetUserVisualUnitsInfo { DashBoardId = dashBoardId }).UserVisualUnit));

            Response_CheckEditVisualUnit check = client.CheckEditVisualUnit(new Request_CheckEditVisualUnit { VisualUnitId = id });
            Assert.Equal(new[] { 1, 0 }, new[] { check.DashBoardsUsingVUs, check.UsersUsingVUs });
            Assert.Equal(MessageStatus.StatusType.Fail, client.DeleteVisualUnit(new Request_DeleteVisualUnit { VisualUnitId = id, Mode = Helper.DeleteMode.Check }).Status.OperationStatus);
            Assert.Equal(Success, client.DeleteVisualUnit(new Request_DeleteVisualUnit { DashBoardId = dashBoardId, VisualUnitId = id, Mode = Helper.DeleteMode.Check }).Status.OperationStatus);
            Assert.Contains(id, AllIds(client));

            Assert.Equal(Success, client.DeleteVisualUnit(new Request_DeleteVisualUnit { DashBoardId = dashBoardId, VisualUnitId = id, Mode = Helper.DeleteMode.Delete }).Status.OperationStatus);
            Assert.DoesNotContain(id, AllIds(client));
        }

        [Fact]
        public void ProviderInfo_ReturnsTheSeedProvider()
        {
            Assert.Equal("Carl Dahl", SignedIn.As(SignedIn.Root).GetProviderInfo(new Request_GetProviderInfo { ProviderId = 2 }).Provider.FullName);
        }

        [Fact]
        public void DrillThru_ReturnsTheRowsBehindOneCellOfAnExploredUnit()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            DTO_VisualUnit visualUnit = new DTO_VisualUnit();
            visualUnit.XAxisList.Add(Detail(Modality));
            visualUnit.YAxisList.Add(Detail(ExamDate, YearBin));
            visualUnit.MeasureList.Add(Detail(ExamCount));
            int id = client.ExploreVisualUnit(new Request_ExploreVisualUnit { VisualUnit = visualUnit }).TempVisualUnitId;

            List<DTO_VisualUnitDrillThruValue> cell = new List<DTO_VisualUnitDrillThruValue> {
                new DTO_VisualUnitDrillThruValue { MetaDataId = Modality, FilterValue = "CT" },
                new DTO_VisualUnitDrillThruValue { MetaDataId = ExamDate, MetaDataBinId = YearBin, FilterValue = "2024" } };
            Response_DrillThruVisualUnitWithId drill = client.DrillThruVisualUnitWithId(new Request_DrillThruVisualUnitWithId { VisualUnitId = id, MeasureId = ExamCount, DrillThruValues = cell, PageSize = 10, PageNumber = 1 });
            Assert.Equal(Success, drill.Status.OperationStatus);
            Assert.Equal(Seed("SELECT FillerOrderKey, AccessionNumber FROM Exam WHERE Modality = 'CT' AND YEAR(ExamDate) = 2024"), Rows(drill.DrillThruData.Tables[0], "FillerOrderKey", "Accession Number"));
            Assert.Equal(drill.DrillThruData.Tables[0].Rows.Count, drill.TotalRows);
            Assert.Equal(new[] { "Exam Date", "Modality", "Ordering Provider" }, drill.DrillThruMetaDataFields.Select(f => f.FieldName).OrderBy(f => f));

            DTO_DrillThruSetForPresentation set = client.GetDrillThruSets(new Request_GetDrillThruSets { MeasureId = ExamCount }).DrillThruSets.Single();
            Assert.Equal(Success, client.SetDrillThruSetDefaultForMeasure(new Request_SetDrillThruSetDefaultForMeasure { VisualUnitId = id, MeasureId = ExamCount, DrillThruSetId = set.Id }).Status.OperationStatus);
            Assert.Equal(set.Id, Get(client, id).MeasureList.Single().DrillThruSetId);
        }

        [Fact]
        public void RubricAndTarget_AreSavedForTheUserThenMadeTheDefaults()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            int id = client.CreateVisualUnit(new Request_CreateVisualUnit()).TempVisualUnitId;
            Request_SaveVURubric rubric = new Request_SaveVURubric { VisualUnitId = id, MetaDataId = ExamCount, DataType = Helper.HLDataType.HLCount, AggregateFunction = Helper.HLAggregateFunction.Total,
                UserRubricRanges = new List<DTO_RubricDetail> { new DTO_RubricDetail { RangeName = "Low", RangeType = Helper.RubricRangeType.Below, LowValue = 10 } } };
            rubric.UserRubricId = client.SaveVURubric(rubric).RubricId;
            rubric.UserRubricRanges = new List<DTO_RubricDetail> { new DTO_RubricDetail { RangeName = "Mid", RangeType = Helper.RubricRangeType.Between, LowValue = 10, HighValue = 20 } };
            Assert.Equal(Success, client.SaveVURubric(rubric).Status.OperationStatus);
            Request_SaveVUTarget target = new Request_SaveVUTarget { VisualUnitId = id, MetaDataId = ExamCount, AggregateFunction = "Total", TargetType = Helper.TargetType.Maximize, TargetValue = 15 };
            target.UserTargetId = client.SaveVUTarget(target).TargetId;
            target.TargetValue = 18;
            Assert.Equal(Success, client.SaveVUTarget(target).Status.OperationStatus);

            DTO_VisualUnitDetail measure = Get(client, id).MeasureList.Single();
            Assert.Equal("Mid 10-20", string.Join(",", measure.UserRubric.RubricDetailList.Select(r => r.RangeName + " " + r.LowValue + "-" + r.HighValue)));
            Assert.Equal(new object[] { target.UserTargetId, Helper.TargetType.Maximize, 18f }, new object[] { measure.UserTargetId, measure.UserTarget.TargetType, measure.UserTarget.TargetValue });
            Assert.Empty(measure.Rubric.RubricDetailList);

            Assert.Equal(Success, client.ChangeVUDefaults(new Request_ChangeVUDefaults { VisualUnitId = id, ViewerType = Helper.VisualUnitViewerType.ColumnChart }).Status.OperationStatus);
            DTO_VisualUnit visualUnit = Get(client, id);
            Assert.Equal(new object[] { Helper.VisualUnitViewerType.ColumnChart, "Mid", target.UserTargetId },
                new object[] { visualUnit.ViewerType, visualUnit.MeasureList[0].Rubric.RubricDetailList.Single().RangeName, visualUnit.MeasureList[0].DefaultTargetId });
        }

        [Fact]
        public void PatientLookup_ReturnsThePatientsExams()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            Response_PatientLookup lookup = client.PatientLookup(new Request_PatientLookup { PatientMRN = "MRN000001" });
            Assert.Equal(Success, lookup.Status.OperationStatus);
            Assert.Equal(Seed("SELECT FillerOrderKey FROM Exam WHERE PatientKey = 1"), Rows(lookup.PatientData.Tables[0], "FillerOrderKey"));
        }
    }
}
