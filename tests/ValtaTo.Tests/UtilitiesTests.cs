/*
 * Checks helper utilities directly, without the service. Missing settings and handled errors are
 * checked in logs/tests.log under the application base directory. Request fields are read from a
 * hand-built HttpContext, and JSON pairs are checked for escaping. Test parallelization is turned
 * off for the whole assembly, for the reason given below.
 */
using System;
using System.IO;
using System.Web;
using ValtaTo.PresentationLayer;
using ValtaTo.Utilities;
using Xunit;

// System.Web swaps the configuration system under Mono when a web request is made (SignedIn.cs):
// test classes running in parallel would then read empty settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValtaTo.Tests
{
    public class UtilitiesTests
    {
        private static string LogText()
        {
            // An absent file counts as empty, so a Contains check fails plainly instead of
            // throwing.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs/tests.log");
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        [Fact]
        public void MissingAppSettingIsEmptyAndTraced()
        {
            // SmtpCcEmailLabel must be unset in the test configuration; reading it must give an
            // empty string and leave a trace line.
            Assert.Equal(string.Empty, Helper.GetConfigurationAppSetting(Helper.AppSetting.SmtpCcEmailLabel));
            Assert.Contains("[HLTraceLog] Invalid App Setting: SmtpCcEmailLabel", LogText());
        }

        [Fact]
        public void ExceptionHandedToErrorHandlerEndsInTheLog()
        {
            // A fresh GUID ties the log line to this run, so an entry written by an earlier run
            // cannot satisfy the check.
            string marker = Guid.NewGuid().ToString();
            ErrorHandler.Instance.UIHandleError(new InvalidOperationException(marker));
            Assert.Contains("[HLUILog] System.InvalidOperationException: " + marker, LogText());
        }

        [Fact]
        public void AFormFieldIsNotReadFromTheQueryString()
        {
            // The request carries f only in its query string and has no form body; Dynamic must
            // find it and FormPost must not.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1:8080/?f=query", "f=query"), new HttpResponse(new StringWriter()));
            Assert.Equal("query", Helper.GetRequestFieldValue("f", Helper.RequestMethodType.Dynamic));
            Assert.Equal(string.Empty, Helper.GetRequestFieldValue("f", Helper.RequestMethodType.FormPost));
            // Clearing the context keeps later tests from seeing this fake request.
            HttpContext.Current = null;
        }

        [Fact]
        public void AJsonPairIsAddedToAnEmptyObjectWithItsValueEscaped()
        {
            string json = "{}";
            // The value holds quotes and a backslash; it survives a full Json.NET parse only if
            // BuildJSONPair escaped them.
            HelperUI.BuildJSONString(ref json, HelperUI.BuildJSONPair("a", "say \"hi\" \\ bye"));
            Assert.Equal("say \"hi\" \\ bye", Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(json)["a"]);
        }
    }
}
