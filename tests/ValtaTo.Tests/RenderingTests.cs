/*
 * Saves four visual units as Root, then runs them through the web service, the drill-through and
 * export calls, and the table and workspace builders. The figures are compared with SQL run
 * directly over the seed exams. Both sides are turned into sorted lists of "|"-joined strings, so
 * the order of rows and series does not matter. The units are created lazily on first use and
 * shared by every test in the class. The tests run in the "Site" collection, so the site that
 * SiteFixture starts is up before any HTTP call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ValtaTo.DataTransferObjects;
using ValtaTo.PresentationLayer;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// Charts, drill-through and export of visual units over HTTP, their table HTML
    /// (BuildVisualUnitData) and the workspace HTML (homeFunctions), over the seed exams; the
    /// figures are checked against SQL of their own over the same rows.
    /// </summary>
    [Collection("Site")]
    public class RenderingTests
    {
        /// <summary>
        /// These are MetaDataId values for the exam count measure and the modality, patient type
        /// and exam date dimensions. YearBin is the MetaDataBin id that groups the exam date by
        /// year.
        /// </summary>
        private const int ExamCount = 1, Modality = 3, PatientType = 4, ExamDate = 5, YearBin = 1;

        /// <summary>
        /// Root's saved units: by modality; by modality and patient type; by modality and patient
        /// type, then year; the exam count alone.
        /// </summary>
        private static readonly Lazy<int[]> units = new Lazy<int[]>(() =>
        {
            // Creating the Lazy value signs Root in once. The index of each axes array below
            // becomes the index into units.Value, so unit 2 is modality and patient type by exam
            // year.
            ServiceClient client = SignedIn.As(SignedIn.Root);
            // A positive id goes to the x axis and a negative one to the y axis, so one int array
            // carries both the dimension and its axis.
            return new[] { new[] { Modality }, new[] { Modality, -PatientType }, new[] { Modality, PatientType, -ExamDate }, new int[0] }.Select(axes =>
            {
                DTO_VisualUnit visualUnit = new DTO_VisualUnit { Name = "Rendering " + Guid.NewGuid().ToString("N") };
                foreach (int axis in axes)
                {
                    DTO_VisualUnitDetail detail = new DTO_VisualUnitDetail { MetaDataId = Math.Abs(axis) };
                    // Only the exam date is binned, by year. Every other axis keeps bin id 0.
                    detail.MetaDataBin.Id = axis == -ExamDate ? YearBin : 0;
                    (axis > 0 ? visualUnit.XAxisList : visualUnit.YAxisList).Add(detail);
                }
                // Every unit measures the total exam count, which makes each chart value
                // comparable with a COUNT(*).
                visualUnit.MeasureList.Add(new DTO_VisualUnitDetail { MetaDataId = ExamCount, AggregateFunction = Helper.HLAggregateFunction.Total });
                return client.SaveAsNewVisualUnit(new Request_SaveAsNewVisualUnit { VisualUnit = visualUnit }).NewVisualUnitId;
            }).ToArray();
        });

        /// <summary>
        /// Runs the SQL on the default Enterprise Library database. Each row is joined with "|",
        /// using invariant-culture text so numbers print the same on any machine, and the rows are
        /// sorted as strings. For example, a row ("CT", 5) becomes "CT|5".
        /// </summary>
        internal static List<string> Seed(string sql)
        {
            Database db = DatabaseFactory.CreateDatabase();
            return db.ExecuteDataSet(db.GetSqlStringCommand(sql)).Tables[0].Rows.Cast<DataRow>()
                .Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))).OrderBy(s => s).ToList();
        }

        /// <summary>The chart's non-zero points, each as "category|group|series|value" without the empty parts, sorted.</summary>
        private static List<string> Points(XElement chart)
        {
            // A chart with no categories yields an empty list, and the point then takes no
            // category part.
            List<string> categories = chart.Element("xAxis").Element("category").Elements().Select(c => c.Value).ToList();
            // The i-th data value of a series belongs to the i-th category. Empty parts are
            // dropped, so a point with category "CT", an empty group, an empty name and value 5
            // becomes "CT|5", the same string as the matching Seed row.
            return chart.Element("dataSeries").Elements().SelectMany(s => s.Element("data").Elements().Select((d, i) => string.Join("|",
                    new[] { categories.Count > 0 ? categories[i] : "", s.Element("group").Value, s.Element("name").Value, double.Parse(d.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) }.Where(p => p != ""))))
                .Where(p => !p.EndsWith("|0")).OrderBy(p => p).ToList();
        }

        [Theory]
        [InlineData(3, 0, "SELECT Modality, COUNT(*) FROM Exam GROUP BY Modality")]
        [InlineData(4, 0, "SELECT Modality, 'Modality', COUNT(*) FROM Exam GROUP BY Modality")]
        [InlineData(6, 2, "SELECT Modality, PatientType, YEAR(ExamDate), COUNT(*) FROM Exam GROUP BY Modality, PatientType, YEAR(ExamDate)")]
        public void RunVisualUnitChart_SeriesMatchTheSeedAggregates(int viewerType, int unit, string sql)
        {
            // forceRefresh is set to 1 so the chart is computed anew, not served from an earlier
            // result.
            XElement answer = Browser.SignedIn(SignedIn.Root).Call("/webservices.asmx/RunVisualUnitChart", "{\"visualUnitId\":" + units.Value[unit] + ",\"viewerType\":" + viewerType + ",\"forceRefresh\":1}");
            Assert.Equal(viewerType.ToString(), answer.Element("viewerType").Value);
            Assert.Equal(Seed(sql), Points(answer.Element("chartData")));
        }

        private string DrillCT()
        {
            // Builds the request to drill into unit 0's exam count cell where Modality is "CT".
            // mdBId 0 means the modality is not binned, and a page size of 100 lets the cell's
            // rows fit on one page.
            return "{\"vuId\":" + units.Value[0] + ",\"pageSize\":100,\"drillThruDP\":{\"meId\":" + ExamCount + ",\"dimDPs\":[{\"mdId\":" + Modality + ",\"mdBId\":0,\"val\":\"CT\"}]}}";
        }

        [Fact]
        public void DrillThruVisualUnitWithId_ShowsTheRowsBehindTheCell()
        {
            XElement answer = Browser.SignedIn(SignedIn.Root).Call("/webservices.asmx/DrillThruVisualUnitWithId", DrillCT());
            List<string> accessionNumbers = Seed("SELECT AccessionNumber FROM Exam WHERE Modality = 'CT'");
            Assert.Equal(accessionNumbers.Count.ToString(), answer.Element("rowCount").Value);
            // The accession numbers are read from the HTML cells and sorted, so they must match
            // the CT exams exactly, with none missing and none extra.
            Assert.Equal(accessionNumbers, Regex.Matches(answer.Element("drillThruDataAsHtml").Value, ">(ACC\\d+)<").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(a => a));
        }

        [Fact]
        public void ExportVUDrillThruData_WritesTheCellsRowsToACsvTheSiteServes()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            XElement answer = browser.Call("/webservices.asmx/ExportVUDrillThruData", DrillCT());
            // The answer's path is absolute, and only its path and query are requested, through
            // the same browser and so with the same sign-in. Lines are split on CRLF and fields at
            // every comma, with surrounding quotes removed.
            List<string[]> csv = browser.Send(new Uri(answer.Element("relativePathFileName").Value).PathAndQuery).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(',').Select(field => field.Trim('"')).ToArray()).ToList();
            // The column is looked up by its header text, so the test does not depend on the
            // column order.
            int column = Array.IndexOf(csv[0], "Accession Number");
            Assert.Equal(Seed("SELECT AccessionNumber FROM Exam WHERE Modality = 'CT'"), csv.Skip(1).Select(fields => fields[column]).OrderBy(a => a));
        }

        [Theory]
        [InlineData(0, 2, "SELECT COUNT(*) FROM Exam")]
        [InlineData(1, 10, "SELECT COUNT(*) FROM Exam GROUP BY PatientType UNION ALL SELECT COUNT(*) FROM Exam")]
        public void BuildVisualUnitData_PagesTheTableAndTotalsEveryRow(int unit, int pageSize, string sql)
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            Response_RunVisualUnitWithId run = client.RunVisualUnitWithId(new Request_RunVisualUnitWithId { VisualUnitId = units.Value[unit], ViewerType = Helper.VisualUnitViewerType.Table, ChartSwitch = new DTO_ChartSwitch() });
            // The unit is run through the service first, and its result is then handed to the
            // in-process webservices class. This way only the paging and total HTML of
            // BuildVisualUnitData are under test.
            DTO_BuildVisualUnitDataOutput output = new webservices().BuildVisualUnitData(
                new DTO_BuildVisualUnitDataInput { VisualUnitId = units.Value[unit], ViewerType = run.ViewerType, VisualUnit = run.VisualUnit, VisualUnitData = run.VisualUnitData, PageSize = pageSize, PageNumber = 1, GrandTotal = true },
                new ClientDtoRequestObject.RunVisualUnitWithId(), new ClientDtoResponseObject.RunVisualUnitWithId());

            // Both units have four rows. With page size 2 only two data rows are drawn, and with
            // 10 all four are, yet the total row still sums every row.
            Assert.Equal(4, output.TotalRows);
            Assert.Equal(Math.Min(pageSize, 4), Regex.Matches(output.DataDisplayAsHtml, "<tr class='vu-data-row'>").Count);
            string totalRow = Regex.Match(output.DataDisplayAsHtml, "<tr class='vu-total-row'>.*?</tr>").Value;
            // Thousands separators are removed and the totals are sorted as strings, matching
            // Seed's order. Unit 1 yields one total per patient type plus the grand total, which
            // the UNION ALL query reproduces.
            Assert.Equal(Seed(sql), Regex.Matches(totalRow, ">([\\d,]+)</td>").Cast<Match>().Select(m => m.Groups[1].Value.Replace(",", "")).OrderBy(t => t));
        }

        [Fact]
        public void HomeFunctions_BuildTheWorkspaceHtmlOfAUnit()
        {
            ServiceClient client = SignedIn.As(SignedIn.Root);
            int id = units.Value[1];
            DTO_VisualUnit visualUnit = client.GetVisualUnit(new Request_GetVisualUnit { VisualUnitId = id }).VisualUnit;

            string tooltip = homeFunctions.BuildVisualUnitTooltipHelp(id, visualUnit, client);
            // The tooltip lists the measure first and then each axis in order.
            Assert.Equal(new[] { "Total Exam Count", "Modality", "Patient Type" }, Regex.Matches(tooltip, "<li>([^<]*)</li>").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("Created By:</span> <span>Root User</span>", tooltip);
            Assert.Contains("<div id='dashboard_vu_data_" + id + "' class='dashboard-vu-data'><div class='ajax-loading-box'>", homeFunctions.BuildVisualUnitInfo(id, client));
            Assert.Contains("<div class='vu-reorder-name'>" + visualUnit.Name + "</div>", homeFunctions.BuildVisualUnitReorderInfo(id, client));
            // Unit 3 has no axes, which is the case the single-unit summary wrapper is checked
            // with.
            Assert.Contains("<div id='dashboard_vu_" + units.Value[3] + "' class='dashboard-vu-summary-wrapper-svu'>", homeFunctions.BuildSingleVisualUnitInfo(units.Value[3], client));
        }
    }
}
