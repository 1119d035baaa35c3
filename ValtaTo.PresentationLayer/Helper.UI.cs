using System;
using ValtaTo.ServiceLayer;
using ValtaTo.Utilities;
using System.Resources;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValtaTo.DataTransferObjects;

namespace ValtaTo.PresentationLayer
{
    public static class HelperUI
    {
        #region Constants
        // File export related constants
        public const string ExportColumnDelimiter = ",";
        /// <summary>
        /// CRLF row endings for the exported text.
        /// </summary>
        public const string ExportRowDelimiter = "\r\n";
        public const string ExportTextQualifier = "\"";
        /// <summary>
        /// Embedded quotes are written as backslash-quote, not as doubled quotes.
        /// </summary>
        public const string ExportEscapeTextQualifier = "\\\"";
        //the total width of the progress bar...
        public const int ProgressBarWidth = 250;
        /// <summary>
        /// Percentage of the progress bar kept back for the cancelled portion.
        /// </summary>
        public const int ProgressBarPerLeft = 10;//10% left for cancelled

        public const string MRN = "MRN";
        public const string AccessionNumber = "Accession Number";
        public const string PatientKey = "PatientKey";
        public const string FillerOrderKey = "FillerOrderKey";
        #endregion

        #region JSON Serializing

        /// <summary>
        /// Resolves the path against the application root, so "js/a.js" becomes "/app/js/a.js" when
        /// the site runs under "/app".
        /// </summary>
        public static string ReferenceScript(string scriptFile)
        {
            var url = System.Web.VirtualPathUtility.ToAbsolute("~/" + scriptFile);
            return "<script type=\"text/javascript\" src=\"" + url + "\"></script>";
        }

        /// <summary>
        /// It takes a string in form of a json pair like : "key01" : "value" and appends it
        /// to another json string. This method does NOT change the format of the input json
        /// strings. It simply inject the jsonPair string into the jsonString.
        /// 
        /// jsonString = "{ json representasions of other information }
        /// jsonPair   = "key01" : "value01"
        /// 
        /// If jsonString is empty, this method produces:
        /// 
        /// jsonString = { "key01" : "value01"}
        /// 
        /// otherwise:
        /// 
        /// jsonString = { json representasions of other information, "key01" : "value01" }
        /// 
        /// That is, the jsonPair parameter is appended "at the end" of the jsonString parameter.
        /// Then the changed jsonString is returned by parameter jsonString.
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="jsonPair"></param>
        public static void BuildJSONString(ref string jsonString, string jsonPair)
        {
            // A null or empty string starts a new object: pair "a":1 gives {"a":1}.
            if (string.IsNullOrEmpty(jsonString))
            {
                jsonString = string.Format("{{{0}}}", jsonPair.Trim());
            }
            else
            {
                // trim the leading brace { and the trailing brace }
                jsonString = jsonString.TrimStart(new char[] { '{' });
                // Only one trailing brace is removed, but TrimStart above removes every leading
                // brace, so a string that starts with "{{" loses both.
                if (jsonString.EndsWith("}"))
                {
                    jsonString = jsonString.Remove(jsonString.Length - 1, 1);
                }

                // Example: {"a":1} plus "b":2 gives {"a":1,"b":2}; {} plus "b":2 gives {"b":2}.
                jsonString = string.IsNullOrWhiteSpace(jsonString) ? string.Format("{{{0}}}", jsonPair.Trim()) : string.Format("{{{0},{1}}}", jsonString, jsonPair.Trim());
            }
        }

        /// <summary>
        /// This method builds a json name/value pair from the inputs. 
        /// 
        /// name  = "name"
        /// value = "value"
        /// 
        /// This method produces : "name" : "value"
        /// 
        /// where a name is always a string value and the value can be serialized (that is, when valueSerialized
        /// == true and no quotes are needed) or can be just a string.
        /// 
        /// For example, name/valuePair ("Message" : {"Header" : "Value"} where value is serialized but for   
        /// name/value pair ("Message" : "PageLoaded") the value is a string.
        /// 
        /// "name" : "value"
        /// "name" : {value}
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="valueSerialized"></param>
        /// <returns></returns>
        public static string BuildJSONPair(string name, string value, bool valueSerialized)
        {
            if (valueSerialized)
            {
                // The value is inserted as-is, so it must already be valid JSON.
                return "\"" + name + "\":" + value;
            }
            else
            {
                // The value is written as a JSON string, its quotes and backslashes escaped.
                return "\"" + name + "\":" + Newtonsoft.Json.JsonConvert.ToString(value);
            }
        }

        /// <summary>
        /// This method builds a json name/value pair from the inputs. 
        /// 
        /// name  = "name"
        /// value = "value"
        /// 
        /// This method produces : "name" : "value"
        /// 
        /// where both the name and the value are quoted strings.
        /// 
        /// "name" : "value"
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string BuildJSONPair(string name, string value)
        {
            return BuildJSONPair(name, value, false);
        }

        public static string ToJSON(object obj)
        {
            System.Web.Script.Serialization.JavaScriptSerializer JSONSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return JSONSerializer.Serialize(obj);
        }

        public static string ToJSON(object obj, int recursionDepth)
        {
            System.Web.Script.Serialization.JavaScriptSerializer JSONSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // Sets how deeply nested an object graph the serializer will handle before it throws.
            JSONSerializer.RecursionLimit = recursionDepth;
            return JSONSerializer.Serialize(obj);
        }

        #endregion JSON Serializing

        #region User Preferences

        /// <summary>
        /// This method retrieves a stored preference through the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="preferenceName"></param>
        /// <returns></returns>
        public static T GetUserPreference<T>(Type type, Helper.UserPreference preferenceName, ValtaTo.ServiceLayer.ServiceClient serviceClient)
        {

            // Returns default(T) when the call fails or the stored value is null.
            T retValue = default(T);

            object value = null;

            Request_GetUserPreference request = new Request_GetUserPreference();
            request.PreferenceName = preferenceName;
            request.PreferenceType = type;
            Response_GetUserPreference response = serviceClient.GetUserPreference(request);

            if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
            {
                value = response.PreferenceValue;
            }

            if (value != null)
            {
                // A direct cast, so it throws InvalidCastException if the stored value is not a T.
                retValue = (T)value;
            }
            return retValue;

        }

        /// <summary>
        /// This method stores a user preference. 
        /// </summary>
        /// <param name="serviceClient"></param>
        /// <param name="type"></param>
        /// <param name="preferenceName"></param>
        /// <param name="preferenceValue"></param>
        /// <returns></returns>
        public static bool SetUserPreference(Type type, Helper.UserPreference preferenceName, object preferenceValue, ValtaTo.ServiceLayer.ServiceClient serviceClient)
        {
            bool retSuccess = false;

            Request_SetUserPreference request = new Request_SetUserPreference();
            request.PreferenceName = preferenceName;
            request.PreferenceType = type;
            request.PreferenceValue = preferenceValue;
            Response_SetUserPreference response = serviceClient.SetUserPreference(request);

            // Any status other than Success returns false; no details are passed back to the
            // caller.
            if (response.Status.OperationStatus == MessageStatus.StatusType.Success)
            {
                retSuccess = true;
            }

            return retSuccess;
        }

        #endregion User Preferences

        #region Import/Export to Excel support

        public static string EscapeData(object data)
        {
            string str = string.Empty;

            if (data == null)
            {
                // Null is written as an empty quoted field.
                str = ExportTextQualifier + ExportTextQualifier;
            }
            else
            {
                // Every value is quoted, so embedded delimiters and line breaks stay inside one
                // field.
                str = ExportTextQualifier + data.ToString().Replace(ExportTextQualifier, ExportEscapeTextQualifier) + ExportTextQualifier;
            }

            return str;
        }

        #endregion import/export to excel support
    }
}
