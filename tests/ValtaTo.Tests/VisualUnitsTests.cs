/*
 * xUnit tests that sign in through SignedIn.As, call ServiceClient operations and check the
 * replies, either against each other or against rows read straight from the database. Both sides
 * of each comparison go through Rows, so tables are compared as sorted lists of pipe-joined
 * strings and row order never matters. The constants are metadata and bin ids shared by the visual
 * units the tests build.
 */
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
    /// Metadata, drill-through, the patient look-up right and a run with parameters, through
    /// ServiceClient, over the seed exams (db/03_seed.sql), checked against SQL of their own.
    /// </summary>
    public class VisualUnitsTests
    {
        private const MessageStatus.StatusType Success = MessageStatus.StatusType.Success;
        private const int ExamCount = 1, TurnaroundTime = 2, Modality = 3, ExamDate = 5, YearBin = 1;

        /// <summary>The rows of the columns, each as "a|b", sorted.</summary>
        private static List<string> Rows(DataTable table, params string[] columns)
        {
            // InvariantCulture makes numbers and dates print the same on any machine culture;
            // sorting ignores row order but keeps duplicate rows, so row counts must still match.
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => Convert.ToString(r[c], CultureInfo.InvariantCulture)))).OrderBy(s => s).ToList();
        }

        /// <summary>
        /// Column order follows the SELECT list, so a query compared with Rows must name its
        /// columns in the same order as the column names passed to Rows.
        /// </summary>
        private static List<string> Seed(string sql)
        {
            Database db = DatabaseFactory.CreateDatabase();
            // CreateDatabase with no name opens the configured default database, and only the
            // first result table is read.
            DataTable table = db.ExecuteDataSet(db.GetSqlStringCommand(sql)).Tables[0];
            return Rows(table, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
        }

        private static DTO_VisualUnitDetail Detail(int metaDataId, int binId = 0)
        {
            DTO_VisualUnitDetail detail = new DTO_VisualUnitDetail { MetaDataId = metaDataId };
            // binId defaults to 0 for an axis with no bin; ExamDate with YearBin groups exams by
            // year.
            detail.MetaDataBin.Id = binId;
            return detail;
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
            // The explored unit is not saved, and the drill call needs the temporary id returned
            // here.
            int id = client.ExploreVisualUnit(new Request_ExploreVisualUnit { VisualUnit = visualUnit }).TempVisualUnitId;

            // One value per axis pins down a single cell: Modality "CT" on X and the 2024 bin of
            // ExamDate on Y.
            List<DTO_VisualUnitDrillThruValue> cell = new List<DTO_VisualUnitDrillThruValue> {
                new DTO_VisualUnitDrillThruValue { MetaDataId = Modality, FilterValue = "CT" },
                new DTO_VisualUnitDrillThruValue { MetaDataId = ExamDate, MetaDataBinId = YearBin, FilterValue = "2024" } };
            Response_DrillThruVisualUnitWithId drill = client.DrillThruVisualUnitWithId(new Request_DrillThruVisualUnitWithId { VisualUnitId = id, MeasureId = ExamCount, DrillThruValues = cell, PageSize = 10, PageNumber = 1 });
            Assert.Equal(Success, drill.Status.OperationStatus);
            Assert.Equal(Seed("SELECT FillerOrderKey, AccessionNumber FROM Exam WHERE Modality = 'CT' AND YEAR(ExamDate) = 2024"), Rows(drill.DrillThruData.Tables[0], "FillerOrderKey", "Accession Number"));
            // With PageSize 10 and page 1, this equality holds only while that cell has at most 10
            // exams.
            Assert.Equal(drill.DrillThruData.Tables[0].Rows.Count, drill.TotalRows);
            // Field names are sorted first, so the expected array must stay in alphabetical order.
            Assert.Equal(new[] { "Exam Date", "Modality", "Ordering Provider" }, drill.DrillThruMetaDataFields.Select(f => f.FieldName).OrderBy(f => f));
        }

        [Fact]
        public void PatientLookup_IsRefusedToAUserWithoutTheRight()
        {
            // The Basic user lacks the look-up right, so the call must fail and return no patient
            // data.
            Response_PatientLookup lookup = SignedIn.As(SignedIn.Basic).PatientLookup(new Request_PatientLookup { PatientMRN = "MRN000001" });
            Assert.Equal(MessageStatus.StatusType.Failure, lookup.Status.OperationStatus);
            Assert.Null(lookup.PatientData);
        }

        [Fact]
        public void RunVisualUnitWithParams_AMeasureWithoutAggregateTakesTheDefaultAsWhenSaved()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            DTO_VisualUnit visualUnit = new DTO_VisualUnit { Name = "VU " + Guid.NewGuid().ToString("N") };
            // No aggregate is set on the measure; both runs are expected to produce an "Average
            // Turnaround Time" column.
            visualUnit.MeasureList.Add(new DTO_VisualUnitDetail { MetaDataId = TurnaroundTime });
            int id = client.SaveAsNewVisualUnit(new Request_SaveAsNewVisualUnit { VisualUnit = visualUnit }).NewVisualUnitId;
            // The saved unit is run by id as a table, giving the reference rows for the unsaved
            // run below.
            DataTable saved = client.RunVisualUnitWithId(new Request_RunVisualUnitWithId { VisualUnitId = id, ViewerType = Helper.VisualUnitViewerType.Table }).VisualUnitData.Tables[0];
            DataTable withParams = client.RunVisualUnitWithParams(new Request_RunVisualUnitWithParams { VisualUnit = visualUnit }).VisualUnitData.Tables[0];
            Assert.Equal(Rows(saved, "Average Turnaround Time"), Rows(withParams, "Average Turnaround Time"));
        }

        [Fact]
        public void RunVisualUnitWithParams_KeepsAColumnNamedWithinAnEarlierOne()
        {
            DTO_VisualUnit visualUnit = new DTO_VisualUnit();
            visualUnit.XAxisList.Add(Detail(ExamDate, YearBin));
            // Exam Date appears binned by year on X and unbinned on Y, so the run yields two Exam
            // Date columns, and the unbinned "Exam Date" must still be present.
            visualUnit.YAxisList.Add(Detail(ExamDate));
            visualUnit.MeasureList.Add(Detail(ExamCount));
            DataTable table = SignedIn.As(SignedIn.Root).RunVisualUnitWithParams(new Request_RunVisualUnitWithParams { VisualUnit = visualUnit }).VisualUnitData.Tables[0];
            Assert.Contains("Exam Date", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }
    }
}
