/*
 * Drives the workspace web service end to end through a signed-in Browser. Each test posts a
 * hand-built JSON body to a webservices.asmx method through Call, and reads one named child of the
 * XML reply through Value. It then checks that child against a status code, against another call's
 * reply, or against rows from RenderingTests.Seed. Rows turns rendered HTML tables into sorted
 * "a|b" strings so they line up with Seed's results. The shared SiteFixture supplies ids of a
 * visual unit and a dashboard that already exist. Dashboards made here get GUID names so they
 * never clash with ones left by earlier runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ValtaTo.Tests
{
    /// <summary>
    /// The workspace over HTTP, as the pages' script calls webservices.asmx: dashboards, the
    /// visual units on them, and visual units made, run, saved, explored, exported and deleted,
    /// over the seed exams (checked against SQL of their own, RenderingTests.Seed).
    /// </summary>
    [Collection("Site")]
    public class WorkspaceTests
    {
        /// <summary>
        /// A JSON fragment with no braces, spliced into request objects: measure 1 totalled,
        /// grouped by dimension 3 on the rows. The export check below expects this to give one row
        /// per modality with a "Total Exam Count" column.
        /// </summary>
        private const string ByModality = "\"measures\":[{\"id\":1,\"aggregateFunction\":\"Total\"}],\"dimensionRow\":[{\"id\":3}]";

        /// <summary>
        /// Shared by every test in the "Site" collection; only its VisualUnitId and DashBoardId are
        /// read here.
        /// </summary>
        private readonly SiteFixture site;

        public WorkspaceTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// The request is raw JSON built by concatenation, so any value spliced into it must not
        /// contain quotes or backslashes.
        /// </summary>
        private static XElement Call(Browser browser, string method, string request)
        {
            return browser.Call("/webservices.asmx/" + method, request);
        }

        private static string Value(Browser browser, string method, string request, string member)
        {
            // If the reply lacks the member, Element returns null and .Value throws, which fails
            // the test rather than passing silently.
            return Call(browser, method, request).Element(member).Value;
        }

        private static string AddDashBoard(Browser browser)
        {
            // The "N" format gives 32 hex digits with no hyphens, so the name is unique and needs
            // no escaping inside the JSON string.
            string name = "Board " + Guid.NewGuid().ToString("N");
            // A statusCode of "1" is what every successful call in these tests returns.
            Assert.Equal("1", Value(browser, "AddNewDashBoard", "{\"dashBoardName\":\"" + name + "\"}", "statusCode"));
            // The id is found by looking the unique name up in the user's list; Single throws if
            // the name matches no board or more than one.
            return Call(browser, "GetUserDashBoards", "{}").Element("userDashBoards").Elements().Single(d => d.Element("Name").Value == name).Element("DashBoardId").Value;
        }

        /// <summary>The data rows of a table, each as "a|b", sorted.</summary>
        internal static List<string> Rows(string html)
        {
            // The lazy (.*?) ends each row at its first </tr>. Each cell's text is taken from
            // between '>' and '</td>'. For example, "<tr
            // class='vu-data-row'><td>CT</td><td>12</td></tr>" becomes "CT|12". Sorting makes the
            // comparison independent of the order rows are rendered in.
            return Regex.Matches(html, "<tr class='vu-data-row'>(.*?)</tr>").Cast<Match>()
                .Select(row => string.Join("|", Regex.Matches(row.Groups[1].Value, ">([^<]*)</td>").Cast<Match>().Select(cell => cell.Groups[1].Value))).OrderBy(r => r).ToList();
        }

        [Fact]
        public void DashBoard_IsAddedRenamedReadViewedCheckedAndDeleted_ATakenNameIsRefused()
        {
            Browser browser = Browser.SignedIn(SignedIn.Basic);
            string name = "Board " + Guid.NewGuid().ToString("N");
            // The first add succeeds and returns the board's guid, which ViewDashBoard must later
            // report back.
            string guid = Value(browser, "AddNewDashBoard", "{\"dashBoardName\":\"" + name + "\"}", "dashBoardGuid");
            // A second add with the same name is refused, and OperationResult's Field names the
            // field at fault.
            Assert.Equal("DashBoardName", Call(browser, "AddNewDashBoard", "{\"dashBoardName\":\"" + name + "\"}").Element("status").Element("OperationResult").Element("Field").Value);
            string id = Call(browser, "GetUserDashBoards", "{}").Element("userDashBoards").Elements().Single(d => d.Element("Name").Value == name).Element("DashBoardId").Value;
            string dashBoard = "{\"dashBoardId\":" + id + "}";

            Assert.Equal("1", Value(browser, "EditDashBoard", "{\"dashBoardId\":" + id + ",\"dashBoardName\":\"" + name + " renamed\",\"dashBoardDescription\":\"Exams\"}", "statusCode"));
            XElement read = Call(browser, "GetDashBoard", dashBoard);
            Assert.Equal(new[] { name + " renamed", "Exams" }, new[] { read.Element("dashBoardName").Value, read.Element("dashBoardDescription").Value });
            // Viewing the board also makes it current, which GetUserDashBoards then reports as
            // currentDashBoardId.
            Assert.Equal(guid, Value(browser, "ViewDashBoard", dashBoard, "dashBoardGuid"));
            Assert.Equal(id, Value(browser, "GetUserDashBoards", "{}", "currentDashBoardId"));

            // The count is 0 while the board is unshared and rises to 1 once it is shared with
            // user 1, before the delete goes ahead.
            Assert.Equal("0", Value(browser, "CheckDeleteDashBoard", dashBoard, "deleteUserDashBoardsCount"));
            Call(browser, "ShareDashBoardUser", "{\"dashBoardId\":" + id + ",\"userId\":1}");
            Assert.Equal("1", Value(browser, "CheckDeleteDashBoard", dashBoard, "deleteUserDashBoardsCount"));
            Assert.Equal("1", Value(browser, "DeleteDashBoard", dashBoard, "statusCode"));
            Assert.DoesNotContain(id, Call(browser, "GetUserDashBoards", "{}").Element("userDashBoards").Elements().Select(d => d.Element("DashBoardId").Value));
        }

        [Fact]
        public void VisualUnits_AreAddedToADashBoardReorderedAndRemoved()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            string id = AddDashBoard(browser);
            // Saved with no dashBoardId, so this unit starts on no dashboard.
            string other = Value(browser, "SaveAsNewVisualUnit", "{\"name\":\"Other\"," + ByModality + "}", "newVisualUnitId");
            foreach (string unit in new[] { site.VisualUnitId.ToString(), other })
            {
                // Each successful add returns list-item HTML whose id carries the unit id.
                Assert.Contains("<li id='dashboard_vu_" + unit + "'", Value(browser, "AddExistingVisualUnit", "{\"dashBoardId\":" + id + ",\"visualUnitId\":" + unit + "}", "visualUnitInfoAsHtml"));
            }
            // Adding a unit that is already on the board is refused with a message instead of
            // being added twice.
            Assert.Equal("The visual unit is already on this workspace.", Value(browser, "AddExistingVisualUnit", "{\"dashBoardId\":" + id + ",\"visualUnitId\":" + other + "}", "addVisualUnit_Message"));

            // A Func, so each call queries the service again; ids are read from the reorder list's
            // li ids in document order.
            Func<List<string>> order = () => Regex.Matches(Value(browser, "GetReorderDashBoardVUs", "{\"dashBoardId\":" + id + "}", "vuDataAsHtml"), "<li id='vu_reorder_(\\d+)'>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(new[] { site.VisualUnitId.ToString(), other }, order());
            // The call takes the full list of ids in their new order, and the next read must match
            // it exactly.
            Assert.Equal("1", Value(browser, "ReorderDashBoardVUs", "{\"dashBoardId\":" + id + ",\"visualUnitIds\":[" + other + "," + site.VisualUnitId + "]}", "statusCode"));
            Assert.Equal(new[] { other, site.VisualUnitId.ToString() }, order());
            Assert.Equal("1", Value(browser, "RemoveVisualUnitFromDashBoard", "{\"dashBoardId\":" + id + ",\"visualUnitId\":" + other + "}", "statusCode"));
            Assert.Equal(new[] { site.VisualUnitId.ToString() }, order());
        }

        [Fact]
        public void VisualUnit_IsCreatedRunSavedEditedExploredExportedAndDeleted()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            // A unit created with an empty body is expected to count exams per modality, as the
            // Seed query states.
            string created = Value(browser, "CreateVisualUnit", "{}", "newVisualUnitId");
            XElement run = Call(browser, "RunVisualUnitWithId", "{\"visualUnitId\":" + created + ",\"viewerType\":1,\"pageSize\":100}");
            Assert.Equal(RenderingTests.Seed("SELECT Modality, COUNT(*) FROM Exam GROUP BY Modality"), Rows(run.Element("dataDisplayAsHtml").Value));
            Assert.Contains(">Bar</span>", run.Element("actionsDisplayAsHtml").Value);

            // Uses the PascalCase parameter shape, unlike ByModality's save shape. It bins Exam
            // Date with bin 1 (" (Year)"), totals measure 1, and filters dimension 4 to
            // "Inpatient"; the expected rows come from the matching SQL.
            string byYear = "{\"XAxisList\":[{\"MetaDataId\":5,\"MetaData\":{\"FieldName\":\"Exam Date\"},\"MetaDataBin\":{\"Id\":1,\"FieldNameSuffix\":\" (Year)\"}}],"
                + "\"MeasureList\":[{\"MetaDataId\":1,\"AggregateFunction\":4,\"AggregateFunctionName\":\"Total\",\"MetaData\":{\"FieldName\":\"Exam Count\"}}],\"FilterableList\":[{\"MetaDataId\":4,\"FilterValue\":\"Inpatient\"}]}";
            Assert.Equal(RenderingTests.Seed("SELECT YEAR(ExamDate), COUNT(*) FROM Exam WHERE PatientType = 'Inpatient' GROUP BY YEAR(ExamDate)"),
                Rows(Value(browser, "RunVisualUnitWithParams", "{\"visualUnitId\":" + created + ",\"visualUnitDef\":" + byYear + "}", "dataDisplayAsHtml")));

            string dashBoardId = AddDashBoard(browser);
            // This time the unit is saved onto a fresh dashboard, so exactly one dashboard uses
            // it.
            string id = Value(browser, "SaveAsNewVisualUnit", "{\"dashBoardId\":" + dashBoardId + ",\"name\":\"Exams\"," + ByModality + "}", "newVisualUnitId");
            Assert.Equal("1", Value(browser, "CheckEditSaveVisualUnit", "{\"visualUnitId\":" + id + "}", "dashBoardsUsingVUs"));
            // new Uri needs an absolute URI, so the reply must give a full URL. PathAndQuery drops
            // the host so Send fetches the file from the test site. Lines split on CRLF with
            // blanks dropped, and fields split on commas with quotes trimmed, so no field may
            // contain a comma.
            List<string[]> csv = browser.Send(new Uri(Value(browser, "ExportVUData", "{\"vuId\":" + id + ",\"pageSize\":100}", "relativePathFileName")).PathAndQuery)
                .Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split(',').Select(field => field.Trim('"')).ToArray()).ToList();
            Assert.Equal(new[] { "Modality", "Total Exam Count" }, csv[0]);
            // Data rows are joined and sorted the same way Rows does before comparing to Seed.
            Assert.Equal(RenderingTests.Seed("SELECT Modality, COUNT(*) FROM Exam GROUP BY Modality"), csv.Skip(1).Select(fields => string.Join("|", fields)).OrderBy(r => r));

            // Adds dimension 5 as a column, binned by bin 1, to the saved definition.
            string byYearColumn = ByModality + ",\"dimensionCol\":[{\"id\":5,\"metaDataBinId\":1}]";
            Assert.Contains("<li>Exam Date (binned by Year)</li>", Value(browser, "EditSaveVisualUnit", "{\"id\":" + id + ",\"name\":\"Exams\"," + byYearColumn + "}", "tooltipContent"));
            string explored = Value(browser, "ExploreVisualUnit", "{\"id\":" + id + "," + byYearColumn + "}", "tempVisualUnitId");
            // The column dimension comes back in YAxisList, and its bin's Name must be "Year".
            Assert.Equal("Year", Call(browser, "GetVisualUnitParameters", "{\"visualUnitId\":" + explored + "}").Element("vuParams").Element("YAxisList").Elements().Single().Element("MetaDataBin").Element("Name").Value);

            // Deleting through the fixture's dashboard, which does not hold this unit, is refused
            // as VisualUnitInUse; the next call, through its own dashboard, succeeds.
            Assert.Equal("VisualUnitInUse", Call(browser, "DeleteVisualUnit", "{\"dashBoardId\":" + site.DashBoardId + ",\"visualUnitId\":" + id + "}").Element("status").Element("OperationResult").Element("Field").Value);
            Assert.Equal("1", Value(browser, "DeleteVisualUnit", "{\"dashBoardId\":" + dashBoardId + ",\"visualUnitId\":" + id + "}", "statusCode"));
            Assert.DoesNotContain(id, Call(browser, "GetAllVisualUnits", "{}").Element("visualUnitInfo").Elements().Select(v => v.Element("id").Value));
        }

        [Fact]
        public void VisualUnitSettings_RubricTargetDrillThruSetEmailAndDefaultsAreSaved()
        {
            Browser browser = Browser.SignedIn(SignedIn.Root);
            // A unit with a single measure and no dimensions, so its run renders one rubric cell.
            string id = Value(browser, "SaveAsNewVisualUnit", "{\"name\":\"Exams\",\"measures\":[{\"id\":1,\"aggregateFunction\":\"Total\"}]}", "newVisualUnitId");
            // An open JSON prefix; each use appends its own fields and the closing brace.
            string unit = "{\"visualUnitId\":" + id + ",\"metaDataId\":1,\"aggregateFunction\":\"Total\"";
            // One range from 1 to 100000 named "Mid", which the seed's exam total is expected to
            // fall in.
            Assert.Equal("1", Value(browser, "SaveVURubric", unit + ",\"dataType\":\"HLCount\",\"userRubricRanges\":[{\"rangeType\":2,\"lowValue\":1,\"highValue\":100000,\"rangeName\":\"Mid\"}]}", "statusCode"));
            // The rubric labels the saver's next run; another user sees the unit's, none yet
            Func<Browser, string> rubricLabel = user => Regex.Match(Value(user, "RunVisualUnitWithId", "{\"visualUnitId\":" + id + "}", "dataDisplayAsHtml"), "<td id='td_ru_[^>]*>([^<]*)</td>").Groups[1].Value;
            Assert.Equal(new[] { "Mid", "-" }, new[] { rubricLabel(browser), rubricLabel(Browser.SignedIn(SignedIn.Basic)) });
            // Saved as 18 but read back as "18.0".
            Assert.Equal("1", Value(browser, "SaveVUTarget", unit + ",\"targetType\":3,\"targetValue\":18}", "statusCode"));
            Assert.Equal("1", Value(browser, "SetDrillThruSetDefaultForMeasure", "{\"visualUnitId\":" + id + ",\"drillThruDP\":{\"meId\":1},\"drillThruSetId\":1}", "statusCode"));
            Assert.Equal("1", Value(browser, "ToggleVUInEmailNotifications", "{\"visualUnitId\":" + id + ",\"toggle\":1}", "statusCode"));
            Assert.Equal("1", Value(browser, "ChangeVUDefaults", "{\"visualUnitId\":" + id + ",\"viewerType\":4}", "statusCode"));

            XElement visualUnit = Call(browser, "GetVisualUnitParameters", "{\"visualUnitId\":" + id + "}").Element("vuParams");
            XElement measure = visualUnit.Element("MeasureList").Elements().Single();
            // All four settings are read back from one GetVisualUnitParameters reply, so each save
            // must have persisted independently.
            Assert.Equal(new[] { "4", "Mid", "18.0", "1" }, new[] { visualUnit.Element("ViewerType").Value, measure.Element("Rubric").Element("RubricDetailList").Elements().Single().Element("RangeName").Value,
                measure.Element("DefaultTarget").Element("TargetValue").Value, measure.Element("DrillThruSetId").Value });
            // The email toggle is checked through this per-user reply, where IncludeInEmail is
            // "Y".
            Assert.Equal("Y", Call(browser, "DoExpColVisualUnit", "{\"visualUnitId\":" + id + ",\"expCol\":1}").Element("specificUserVisualUnitInfo").Elements().Single().Element("IncludeInEmail").Value);
        }

        [Fact]
        public void PatientLookup_ShowsThePatientsExams()
        {
            string html = Value(Browser.SignedIn(SignedIn.Root), "PatientLookup", "{\"patientMRN\":\"MRN000001\"}", "patientDataAsHtml");
            // Accession numbers are picked from cells matching "ACC" plus digits and sorted to
            // match Seed's ordering.
            Assert.Equal(RenderingTests.Seed("SELECT AccessionNumber FROM Exam WHERE PatientKey = 1"), Regex.Matches(html, "<td>(ACC\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(a => a));
        }
    }
}
