/*
 * Static helpers for an ASP.NET web application: encoding and escaping text, reading request
 * fields, cookies, session ids and configuration values, converting database values that may be
 * null or DBNull, flattening the first table of a DataSet into nested dictionaries, formatting
 * dates and converting between time zones, plus shared constants and enums. Most request-facing
 * helpers read HttpContext.Current and return an empty string when there is no current request, so
 * they also run outside a request. A configuration lookup goes from an AppSetting value through
 * AppSettingNames to an appSettings key. Several helpers build on others, for example
 * DataSetToJSON on GetDataSetRowCount, GetDataSetRows and Encode.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Configuration;
using System.Collections.Generic;
using System.Web.Caching;

namespace ValtaTo.Utilities
{
    /// <summary>
    /// Being static, the class can host extension methods, so Encode and IsNullOrEmpty can be
    /// called as if they were members of strings and sequences, and its nested enums are referenced
    /// as Helper.EnumName.
    /// </summary>
    public static class Helper
    {
        /* VISUAL UNIT STATICS */
        public const string ColumnDelimiter = "__-__";

        /// <summary>
        /// Public const values are copied into calling assemblies at compile time, so changing any
        /// constant here only takes effect in callers once they are rebuilt.
        /// </summary>
        public const string UnknownName = "(unknown)";
        public const string UnknownColumnName = "unknown";

        public const string GrandTotal = "Grand Totals, etc.";
        public const string GrandTotalColumnName = "GrandTotals";

        public const string DisplayColumnName = "Display";

        public const string PersonalizedUserSetting = "- personalized via user setting -";

        // these constants are used to avoid potential typo errors
        public const string ApplicationStatusLive = "live";

        public const string VUSingularLower = "report";
        public const string VUSingularProper = "Report";

        public const string VUPluralLower = "reports";
        public const string VUPluralProper = "Reports";

        public const int MaxXAxisCategories = 200;

        // to avoid dropdown lists with HUGE number of entries
        public const int MaxFilterValues = 100;

        /* END VISUAL UNIT STATICS */

        /* JSTYPE STATICS */
        public const string JavaScriptStartTag = "<script language='javascript' type='text/javascript'>";
        public const string JavaScriptEndTag = "</script>";
        /* END JSTYPE STATICS */

        public static Dictionary<AppSetting, string> AppSettingNames  = new Dictionary<AppSetting, string>() {
            { AppSetting.ApplicationStatus, "ApplicationStatus" },
            { AppSetting.AppCustomerGuid, "AppCustomerGuid" },
            { AppSetting.MainWebsiteFullURL, "MainWebsiteFullURL"},
            { AppSetting.ApplicationFullURL, "ApplicationFullURL"},
            { AppSetting.AppDataDatabaseName, "AppDataDatabaseName"},
            { AppSetting.AppLoadDatabaseName, "AppLoadDatabaseName"},
            { AppSetting.AppCustomerDatabaseName, "AppCustomerDatabaseName"},

            { AppSetting.SmtpSendEmail, "SmtpSendEmail"},
            { AppSetting.SmtpServerName, "SmtpServerName" },
            { AppSetting.SmtpServerPort, "SmtpServerPort" },
            { AppSetting.SmtpServerEnableSSL, "SmtpServerEnableSSL" },
            { AppSetting.SmtpServerAuthUserName, "SmtpServerAuthUserName" },
            { AppSetting.SmtpServerAuthUserPassword, "SmtpServerAuthUserPassword" },
            { AppSetting.SmtpFromEmailLabel, "SmtpFromEmailLabel"},
            { AppSetting.SmtpFromEmailAddress, "SmtpFromEmailAddress"},
            { AppSetting.SmtpToEmailLabel, "SmtpToEmailLabel"},
            { AppSetting.SmtpToEmailAddress, "SmtpToEmailAddress"},
            { AppSetting.SmtpUseTestAccount, "SmtpUseTestAccount"},
            { AppSetting.SmtpTestEmailLabel, "SmtpTestEmailLabel" },
            { AppSetting.SmtpTestEmailAddress, "SmtpTestEmailAddress" },
            { AppSetting.SmtpUseCcEmail, "SmtpUseCcEmail" },
            { AppSetting.SmtpCcEmailLabel, "SmtpCcEmailLabel" },
            { AppSetting.SmtpCcEmailAddress, "SmtpCcEmailAddress" },
        };

        /// <summary>
        /// The values are distinct bits (1 and 2), which lets Encode test each with a mask; the
        /// enum has no Flags attribute, so passing both at once needs a cast to the value 3.
        /// </summary>
        public enum EncodeType
        {
            HTMLEncode = 1,
            URLEncode = 2,
        }

        public enum DecodeType
        {
            HTMLDecode = 1,
            URLDecode = 2,
        }

        /// <summary>
        /// Trims the input, then applies HTML encoding and/or URL encoding according to the bits
        /// set in encodeType; an input that is empty after trimming comes back as an empty string
        /// without encoding.
        /// </summary>
        public static string Encode(this string encodeStr, EncodeType encodeType)
        {
            string encodedString = string.Empty;

            // Trim runs before any null check, so the input must not be null.
            encodeStr = encodeStr.Trim();

            encodedString = encodeStr;

            if (string.IsNullOrEmpty(encodeStr))
            {
                return encodedString;
            }

            if ((encodeType & EncodeType.HTMLEncode) == EncodeType.HTMLEncode)
            {
                encodedString = HttpUtility.HtmlEncode(encodeStr);
            }

            // Both branches encode the trimmed input rather than the previous result, so with both
            // bits set only the URL encoding survives: "a b<" gives "a+b%3c", not an URL-encoded
            // "a b&lt;".
            if ((encodeType & EncodeType.URLEncode) == EncodeType.URLEncode)
            {
                encodedString = HttpUtility.UrlEncode(encodeStr);
            }

            return encodedString;
        }

        /// <summary>
        /// Mirror of Encode: trims, returns an empty string unchanged, and with both bits set
        /// returns only the URL-decoded form of the trimmed input, because each branch starts from
        /// decodeStr.
        /// </summary>
        public static string Decode(string decodeStr, DecodeType decodeType)
        {
            string decodedString = string.Empty;

            decodeStr = decodeStr.Trim();

            decodedString = decodeStr;

            if (string.IsNullOrEmpty(decodeStr))
            {
                return decodedString;
            }

            if ((decodeType & DecodeType.HTMLDecode) == DecodeType.HTMLDecode)
            {
                decodedString = HttpUtility.HtmlDecode(decodeStr);
            }

            if ((decodeType & DecodeType.URLDecode) == DecodeType.URLDecode)
            {
                decodedString = HttpUtility.UrlDecode(decodeStr);
            }

            return decodedString;
        }
    
        /// <summary>
        /// Values are powers of two so they can be combined; GetRequestFieldValue gives Dynamic
        /// priority, then QueryString, then FormPost, and acts on only one of them.
        /// </summary>
        public enum RequestMethodType
        {
            Dynamic = 1,
            QueryString = 2,
            FormPost = 4,
        }

        /// <summary>
        /// Reads one request field for the current request and always returns a non-null, trimmed
        /// string; a blank field name, no HttpContext, or an absent field all give an empty string.
        /// </summary>
        public static string GetRequestFieldValue(string fieldName, RequestMethodType requestMethodType)
        {
            string fieldValue = string.Empty;
            
            // Trim runs before the emptiness check, so the field name must not be null.
            fieldName = fieldName.Trim();

            if (string.IsNullOrEmpty(fieldName))
            {
                return fieldValue;
            }

            if (HttpContext.Current == null)
            {
                return fieldValue;
            }

            // default request type is "dynamic", checks QueryString first, then FormPost
            if ((requestMethodType & RequestMethodType.Dynamic) == RequestMethodType.Dynamic)
            {
                // In dynamic mode the HTTP verb alone picks the source: POST reads only the form
                // and GET reads only the query string, so any other verb, such as HEAD, leaves the
                // value empty.
                string requestMethod = HttpContext.Current.Request.ServerVariables["REQUEST_METHOD"].ToUpper();

                if (requestMethod.Equals("POST"))
                {
                    if (HttpContext.Current.Request.Form[fieldName] != null)
                        fieldValue = HttpContext.Current.Request.Form[fieldName].ToString();
                }
                else if (requestMethod.Equals("GET"))
                {
                    if (HttpContext.Current.Request.QueryString[fieldName] != null)
                        fieldValue = HttpContext.Current.Request.QueryString[fieldName].ToString();
                }
            }
            else if ((requestMethodType & RequestMethodType.QueryString) == RequestMethodType.QueryString)
            {
                // Reached only when the Dynamic bit is clear; if QueryString and FormPost are both
                // set (value 6), the query string is used and the form is never read.
                if (HttpContext.Current.Request.QueryString[fieldName] != null)
                    fieldValue = HttpContext.Current.Request.QueryString[fieldName].ToString();
            }
            else if ((requestMethodType & RequestMethodType.FormPost) == RequestMethodType.FormPost)
            {
                if (HttpContext.Current.Request.Form[fieldName] != null)
                    fieldValue = HttpContext.Current.Request.Form[fieldName].ToString();
            }

            // Normalises the result so callers never receive null and never see surrounding
            // whitespace.
            if (string.IsNullOrEmpty(fieldValue))
            {
                fieldValue = string.Empty;
            }
            else
            {
                fieldValue = fieldValue.Trim();
            }

            return fieldValue;
        }

        /// <summary>
        /// Returns the REMOTE_ADDR server variable upper-cased, which matters only for IPv6 text:
        /// "fe80::1" comes back as "FE80::1"; outside a request it returns an empty string.
        /// </summary>
        public static string GetClientIPAddress()
        {
            if (HttpContext.Current != null)
            {
                return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToUpper();
            }

            return string.Empty;
        }

        /// <summary>
        /// Resolves the machine's own host name through DNS and returns the first IPv4 address
        /// found, falling back to the first IPv6 address only when the host has no IPv4 address at
        /// all.
        /// </summary>
        public static string GetIPAddress()
        {
            string netIPAddress = string.Empty;
            
            IPHostEntry netHostEntry = Dns.GetHostEntry(Dns.GetHostName());

            // first, try to find an IPv4 address
            netIPAddress = netHostEntry.AddressList.Where(addr => addr.AddressFamily == AddressFamily.InterNetwork).Select(addr => addr.ToString()).FirstOrDefault();

            // if none found, find an IPv6 address
            if (string.IsNullOrEmpty(netIPAddress)) netIPAddress = netHostEntry.AddressList.Where(addr => addr.AddressFamily == AddressFamily.InterNetworkV6).Select(addr => addr.ToString()).FirstOrDefault();

            // When neither family is present this is null rather than empty, because
            // FirstOrDefault over strings yields null.
            return netIPAddress;
        }

        /// <summary>
        /// Each member needs a matching entry in AppSettingNames; a member without one maps to an
        /// empty key, so GetConfigurationAppSetting logs it as invalid and returns an empty string.
        /// </summary>
        public enum AppSetting
        {
            ApplicationStatus,
            AppCustomerGuid,
            MainWebsiteFullURL,
            ApplicationFullURL,
            AppDataDatabaseName,
            AppLoadDatabaseName,
            AppCustomerDatabaseName,
            SmtpSendEmail,
            SmtpServerName,
            SmtpServerPort,
            SmtpServerEnableSSL,
            SmtpServerAuthUserName,
            SmtpServerAuthUserPassword,
            SmtpFromEmailLabel,
            SmtpFromEmailAddress,
            SmtpToEmailLabel,
            SmtpToEmailAddress,
            SmtpUseTestAccount,
            SmtpTestEmailLabel,
            SmtpTestEmailAddress,
            SmtpUseCcEmail,
            SmtpCcEmailLabel,
            SmtpCcEmailAddress,
        }

        /// <summary>
        /// Translates the enum value into its configuration key through AppSettingNames, then reads
        /// that key from the appSettings section; an absent key is logged through TracerHelper and
        /// yields an empty string.
        /// </summary>
        public static string GetConfigurationAppSetting(AppSetting appSettingName)
        {
            string appSetting = string.Empty;

            try
            {
                // GetEnumDictionaryValue returns an empty string for an enum value with no
                // dictionary entry, which is then looked up and reported like any other absent
                // key.
                string appSettingNameValue = GetEnumDictionaryValue<AppSetting>(AppSettingNames, appSettingName);

                if (ConfigurationManager.AppSettings[appSettingNameValue] != null)
                {
                    appSetting = ConfigurationManager.AppSettings[appSettingNameValue];
                }
                else
                {
                    TracerHelper.Instance.Log(string.Format("Invalid App Setting: {0}", appSettingNameValue));
                }
            }
            catch (Exception) { }

            // Exceptions from the lookup or from logging are swallowed, so an empty result can
            // mean absent, misnamed or failed; callers must treat empty as "not configured".
            return appSetting;
        }

        /// <summary>
        /// Same lookup by raw key; a null or empty key returns an empty string without logging
        /// anything.
        /// </summary>
        public static string GetConfigurationAppSetting(string appSettingKey)
        {
            string appSetting = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(appSettingKey))
                {
                    if (ConfigurationManager.AppSettings[appSettingKey] != null)
                    {
                        appSetting = ConfigurationManager.AppSettings[appSettingKey];
                    }
                    else
                    {
                        TracerHelper.Instance.Log(string.Format("Invalid App Setting: {0}", appSettingKey));
                    }
                }
            }
            catch (Exception) { }

            return appSetting;
        }
        
        /// <summary>
        /// Uses the HTML line break as the replacement text.
        /// </summary>
        public static string ConvertBreaks(string stringToConvert)
        {
            return Helper.ConvertBreaks(stringToConvert, "<br />");
        }

        /// <summary>
        /// Trims first, so leading and trailing line breaks vanish instead of becoming
        /// replacements. The two-character pairs are replaced before the single characters, so
        /// "a\r\nb" becomes "a&lt;br /&gt;b" with one replacement, not two.
        /// </summary>
        public static string ConvertBreaks(string stringToConvert, string stringToReplace)
        {
            return stringToConvert.Trim().Replace("\r\n", stringToReplace).Replace("\n\r", stringToReplace).Replace("\n", stringToReplace).Replace("\r", stringToReplace);
        }

        /// <summary>
        /// Shortens text longer than lengthToCutoff so the result, suffix included, is exactly
        /// lengthToCutoff characters: "Hello World" (11) with cutoff 8 and "..." keeps 8 - 3 = 5
        /// characters and gives "Hello...". The suffix must be no longer than the cutoff, or
        /// Substring receives a negative length and throws.
        /// </summary>
        public static string FormatDisplayString(string stringToFormat, int lengthToCutoff, string appendStyle)
        {
            if (stringToFormat.Length > lengthToCutoff)
            {
                stringToFormat = stringToFormat.Substring(0, lengthToCutoff - appendStyle.Length) + appendStyle;
            }
            return stringToFormat;
        }

        /// <summary>
        /// Counts rows of the first table only; a null DataSet or one with no tables counts as zero
        /// rows.
        /// </summary>
        public static int GetDataSetRowCount(DataSet dataSet)
        {
            int rowCount = 0;

            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    rowCount = dataSet.Tables[0].Rows.Count;
                }
            }

            return rowCount;
        }

        public static int GetDataTableRowCount(DataTable dataTable)
        {
            int rowCount = 0;

            if (dataTable != null)
            {
                rowCount = dataTable.Rows.Count;
            }

            return rowCount;
        }

        /// <summary>
        /// Returns null, not an empty collection, when the DataSet is null or has no tables, so
        /// callers must check before iterating; only the first table is considered.
        /// </summary>
        public static DataRowCollection GetDataSetRows(DataSet dataSet)
        {
            DataRowCollection dataRows = null;

            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    dataRows = dataSet.Tables[0].Rows;
                }
            }

            return dataRows;
        }

        /// <summary>
        /// Null for a null table; otherwise the table's live row collection, not a copy.
        /// </summary>
        public static DataRowCollection GetDataTableRows(DataTable dataTable)
        {
            DataRowCollection dataRows = null;

            if (dataTable != null)
            {
                dataRows = dataTable.Rows;
            }

            return dataRows;
        }

        /// <summary>
        /// Columns of the first table, or null when there is no DataSet or no table.
        /// </summary>
        public static DataColumnCollection GetDataSetColumns(DataSet dataSet)
        {
            DataColumnCollection dataColumns = null;

            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    dataColumns = dataSet.Tables[0].Columns;
                }
            }

            return dataColumns;
        }

        public static DataColumnCollection GetDataTableColumns(DataTable dataTable)
        {
            DataColumnCollection dataColumns = null;

            if (dataTable != null)
            {
                dataColumns = dataTable.Columns;
            }

            return dataColumns;
        }

        /// <summary>
        /// Reads the named column from the first row of the first table and returns an empty string
        /// when there are no rows. A DBNull value also gives an empty string, but a column name
        /// that does not exist makes the row indexer throw.
        /// </summary>
        public static string GetDataSetFieldValue(DataSet dataSet, string fieldName)
        {
            string fieldValue = "";

            if (dataSet != null)
            {
                if (GetDataSetRowCount(dataSet) > 0)
                {
                    fieldValue = dataSet.Tables[0].Rows[0][fieldName].ToString();
                }
            }

            return fieldValue;
        }

        /// <summary>
        /// Empty string for a null row or a DBNull value; the column must exist.
        /// </summary>
        public static string GetDataRowFieldValue(DataRow dataRow, string fieldName)
        {
            string fieldValue = "";

            if (dataRow != null)
            {
                fieldValue = dataRow[fieldName].ToString();
            }

            return fieldValue;
        }

        /// <summary>
        /// Both null and DBNull map to an empty string, which the numeric converters below rely on
        /// to detect "no value".
        /// </summary>
        public static string ConvertToString(object objectToConvert)
        {
            string convertedString = "";

            if (objectToConvert != null)
            {
                if (!objectToConvert.Equals(System.DBNull.Value))
                {
                    convertedString = objectToConvert.ToString();
                }
            }

            return convertedString;
        }

        /// <summary>
        /// Null, DBNull and values whose text is empty all give 0; anything else goes to
        /// Convert.ToInt32.
        /// </summary>
        public static int ConvertToInt32(object objectToConvert)
        {
            int convertedInt = 0;

            if (objectToConvert != null)
            {
                if (!string.IsNullOrEmpty(Helper.ConvertToString(objectToConvert)))
                {
                    if (!objectToConvert.Equals(System.DBNull.Value))
                    {
                        // Convert.ToInt32 throws for text that is not an integer, and rounds
                        // fractional numbers to the nearest even integer, so 2.5 gives 2 and 3.5
                        // gives 4.
                        convertedInt = Convert.ToInt32(objectToConvert);
                    }
                }
            }

            return convertedInt;
        }

        /// <summary>
        /// Same rules as ConvertToInt32 but through Convert.ToSingle, so non-numeric text throws a
        /// FormatException instead of returning 0.
        /// </summary>
        public static float ConvertToFloat(object objectToConvert)
        {
            float convertedFloat = 0.0f;

            if (objectToConvert != null)
            {
                if (!string.IsNullOrEmpty(Helper.ConvertToString(objectToConvert)))
                {
                    if (!objectToConvert.Equals(System.DBNull.Value))
                    {
                        convertedFloat = Convert.ToSingle(objectToConvert);
                    }
                }
            }

            return convertedFloat;
        }

        /// <summary>
        /// Maps the text "Y" to true and "N" to false, case-sensitively, then falls back to
        /// Boolean.TryParse, which accepts "true" or "false" in any case; null, DBNull and anything
        /// unrecognised, such as "y" or "1", give false.
        /// </summary>
        public static bool ConvertToBool(object objectToConvert)
        {
            bool convertedBool = false;

            if (objectToConvert != null)
            {
                if (!objectToConvert.Equals(System.DBNull.Value))
                {
                    // The assignment inside the condition stores the comparison result, so
                    // convertedBool is already correct when either of the first two branches is
                    // taken.
                    if ((convertedBool = objectToConvert.ToString() == "Y"))
                    {
                        convertedBool = true;
                    }
                    else if ((convertedBool = objectToConvert.ToString() == "N"))
                    {
                        convertedBool = false;
                    }
                    else
                    {
                        // TryParse writes false into convertedBool when parsing fails, so the
                        // default holds for unrecognised text.
                        Boolean.TryParse(objectToConvert.ToString(), out convertedBool);
                    }
                }
            }

            return convertedBool;
        }

        /// <summary>
        /// Converts a value to DateTime, returning the current local time when the value is empty
        /// or DBNull; the value must not be null because ToString is called on it first.
        /// </summary>
        public static DateTime ConvertToDateTime(object objectToConvert)
        {
            DateTime convertedDate = DateTime.Now;

            // Note: First convert to string is used to avoid an exception when DATE value is NULL
            if (!string.IsNullOrEmpty(objectToConvert.ToString()))
            {
                // DBNull's text is empty, so DBNull values already stop at the previous check;
                // these checks repeat that test on the object itself.
                if (!objectToConvert.Equals(System.DBNull.Value))
                {
                    if (!Convert.IsDBNull(objectToConvert))
                    {
                        convertedDate = Convert.ToDateTime(objectToConvert);
                    }
                }
            }

            return convertedDate;
        }    

        /// <summary>
        /// Same conversion, but a missing value yields null instead of the current time; a null
        /// argument still throws at the ToString call.
        /// </summary>
        public static DateTime? ConvertToDateTime_AllowNull(object objectToConvert)
        {
            DateTime? convertedDate = null;

            // Note: First convert to string is used to avoid an exception when DATE value is NULL
            if (!string.IsNullOrEmpty(objectToConvert.ToString()))
            {
                if (!objectToConvert.Equals(System.DBNull.Value))
                {
                    if (!Convert.IsDBNull(objectToConvert))
                    {
                        convertedDate = Convert.ToDateTime(objectToConvert);
                    }
                }
            }

            return convertedDate;
        }

        /// <summary>
        /// Returns 0 when the text is null or not a number, because TryParse sets its out value to
        /// 0 on failure; parsing follows the current culture.
        /// </summary>
        public static double ConvertToDouble(string stringToConvert)
        {
            double dblValue = 0.0;
            Double.TryParse(stringToConvert, out dblValue);
            return dblValue;
        }

        /// <summary>
        /// Only whole numbers parse, so "12.5" or text beyond the Int64 range yields 0.
        /// </summary>
        public static long ConvertToLong(string stringToConvert)
        {
            long lngValue = 0;
            Int64.TryParse(stringToConvert, out lngValue);
            return lngValue;
        }

        /// <summary>
        /// An empty or null value yields new T(), which for an enum is the member with value 0;
        /// otherwise the text must match a member name exactly or be a number, or Enum.Parse
        /// throws.
        /// </summary>
        public static T EnumParse<T>(object objectToConvert) where T : new()
        {
            string stringToConvert = Helper.ConvertToString(objectToConvert);
            return stringToConvert == "" ? new T() : (T)Enum.Parse(typeof(T), stringToConvert);
        }

        /// <summary>
        /// Returns only the suffix, never the input joined to it, so it serves as a conditional
        /// separator: SuffixComma("a") gives ",", SuffixComma("") gives "". A null input differs
        /// from "" and also gets the suffix.
        /// </summary>
        public static string SuffixString(string input, string suffix)
        {
            return (input != "" ? suffix : "");
        }

        public static string SuffixComma(string input)
        {
            return SuffixString(input, ",");
        }

        /// <summary>
        /// Wraps a non-empty identifier in square brackets, "Name" becoming "[Name]"; null or empty
        /// input gives an empty string rather than "[]".
        /// </summary>
        public static string AddSqlBraces(string input)
        {
            string output = "";
            if (!string.IsNullOrEmpty(input))
                output = @"[" + input + @"]";
            return output;
        }

        /// <summary>
        /// Describes how long before dtCurrent the moment dtValue was, rounding minutes, hours and
        /// days up. Differences under a minute, including negative ones when dtValue is later, read
        /// as "a few seconds ago"; a week or more falls back to the full date.
        /// </summary>
        public static string GetDateTimeFormattedDiff(DateTime dtCurrent, DateTime dtValue)
        {
            string dateTimeFormatted = "";

            TimeSpan ts = dtCurrent.Subtract(dtValue);
            
            if (ts.TotalSeconds < 60)
            {
                dateTimeFormatted = "a few seconds ago";
            }
            else if (ts.TotalMinutes < 60)
            {   
                // Rounding up means 90 seconds (1.5 minutes) reads "2 minutes ago"; "a minute ago"
                // appears only for exactly 60 seconds, since this branch starts at one minute.
                double roundedMinutes = Math.Ceiling(ts.TotalMinutes);
                if (roundedMinutes <= 1)
                {
                    dateTimeFormatted = "a minute ago";
                }
                else
                {
                    dateTimeFormatted = string.Format("{0} minutes ago", roundedMinutes);
                }
            }
            else if (ts.TotalHours < 24)
            {
                // Same rounding: 61 minutes is 1.02 hours and reads "2 hours ago"; only exactly
                // one hour reads "about an hour ago".
                double roundedHours = Math.Ceiling(ts.TotalHours);
                if (roundedHours <= 1)
                {
                    dateTimeFormatted = "about an hour ago";
                }
                else
                {
                    dateTimeFormatted = string.Format("{0} hours ago", roundedHours);
                }
            }
            else if (ts.TotalDays < 7)
            {
                // 25 hours is 1.04 days and rounds up to "2 days ago"; the clock time of dtValue
                // is appended with a lower-cased am/pm marker.
                double roundedDays = Math.Ceiling(ts.TotalDays);
                dateTimeFormatted = string.Format("{0} {1} ago at {2}", roundedDays, roundedDays <= 1 ? "day" : "days", dtValue.ToString("hh:mm tt").ToLower());
            }
            else
            {
                // Differences of seven days or more show the absolute date and time instead of a
                // relative phrase.
                dateTimeFormatted = Helper.GetDateTimeFormattedFull(dtValue);
            }

            return dateTimeFormatted;
        }

        /// <summary>
        /// Formats as abbreviated weekday, month, two-digit day and year, then " at " and a 12-hour
        /// time with lower-case am/pm; a missing value gives "-".
        /// </summary>
        public static string GetDateTimeFormattedFull(DateTime? dtValue)
        {
            if (dtValue != null && dtValue.HasValue)
            {
                return string.Format("{0} at {1}", dtValue.Value.ToString("ddd, MMM dd, yyyy"), dtValue.Value.ToString("hh:mm tt").ToLower());
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// Null-tolerant wrapper that delegates to the DateTime overload and gives "-" when there
        /// is no value.
        /// </summary>
        public static string GetDateTimeFormattedActual(DateTime? dtValue)
        {
            if (dtValue != null && dtValue.HasValue)
            {
                return GetDateTimeFormattedActual(dtValue.Value);
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// Month/day/year with a 12-hour clock and seconds; lower-casing only affects the am/pm
        /// marker.
        /// </summary>
        public static string GetDateTimeFormattedActual(DateTime dtValue)
        {
            return string.Format("{0}", dtValue.ToString("MM/dd/yyyy hh:mm:ss tt").ToLower());
        }

        /// <summary>
        /// Same date layout with a 24-hour clock and no am/pm marker; a missing value gives "-".
        /// </summary>
        public static string GetDateTimeFormattedActual24Hour(DateTime? dtValue)
        {
            if (dtValue != null && dtValue.HasValue)
            {
                return string.Format("{0}", dtValue.Value.ToString("MM/dd/yyyy HH:mm:ss").ToLower());
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// Returns the ASP.NET session id when session state is available, otherwise the value of
        /// the fixed ValtaTo_SessionKey cookie; with no current request it returns an empty string.
        /// </summary>
        public static string GetSession(string cookieName)
        {
            if (HttpContext.Current != null)
            {
                if (HttpContext.Current.Session != null)
                {
                    return HttpContext.Current.Session.SessionID;
                }
                else
                {
                    return Helper.GetCookie("ValtaTo_SessionKey");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the fixed ValtaTo_AuthKey cookie from the request, or returns an empty string
        /// outside a request.
        /// </summary>
        public static string GetAuthKey(string cookieName)
        {
            if (HttpContext.Current != null)
            {
                return Helper.GetCookie("ValtaTo_AuthKey");
            }

            return string.Empty;
        }


        /// <summary>
        /// Reads from the incoming request's cookies; a missing cookie or no current request gives
        /// an empty string.
        /// </summary>
        public static string GetCookie(string cookieName)
        {
            if (HttpContext.Current != null)
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies[cookieName];

                if (cookie != null)
                {
                    return cookie.Value.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes the value into the outgoing response cookie of that name, adding a new cookie
        /// when none is found; a null or empty name, or no current request, does nothing.
        /// </summary>
        public static void SetCookie(string cookieName, string cookieValue)
        {
            if (!string.IsNullOrEmpty(cookieName))
            {
                if (HttpContext.Current != null)
                {
                    HttpCookie cookie = HttpContext.Current.Response.Cookies[cookieName];

                    if (cookie == null)
                    {
                        HttpCookie newCookie = new HttpCookie(cookieName, cookieValue);
                        
                        HttpContext.Current.Response.Cookies.Add(newCookie);
                    }
                    else
                    {
                        HttpContext.Current.Response.Cookies[cookieName].Value = cookieValue;
                    }
                }
            }
        }

        /// <summary>
        /// Joins the elements' ToString results with the delimiter, so [1, 2, 3] with "," gives
        /// "1,2,3"; null elements make ToString throw.
        /// </summary>
        public static string ConvertListToDelimitedString<T>(List<T> list, string delimiter)
        {
            return string.Join(delimiter, list.ToArray().Select(x => x.ToString()).ToArray());
        }

        /// <summary>
        /// With encode set, each element passes through Encode, so it is also trimmed and
        /// HTML-encoded before joining; otherwise it delegates to the plain overload.
        /// </summary>
        public static string ConvertListToDelimitedString<T>(List<T> list, string delimiter, bool encode)
        {
            if (encode)
            {
                return string.Join(delimiter, list.ToArray().Select(x => Encode(x.ToString(), EncodeType.HTMLEncode)).ToArray());
            }
            else
            {
                return ConvertListToDelimitedString(list, delimiter);
            }
        }

        /// <summary>
        /// Any stops at the first element, so this check does not enumerate a whole sequence.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Reverse lookup from a name to its key, ignoring case and surrounding whitespace of the
        /// given value, so " smtpservername " finds AppSetting.SmtpServerName in AppSettingNames;
        /// with no match it returns defaultKey. The value must not be null.
        /// </summary>
        public static T SetEnumDictionaryValue<T>(Dictionary<T, string> names, string value, T defaultKey)
        {
            T eType = defaultKey; value = value.Trim();

            // Stored names are lower-cased but not trimmed, so a stored name with spaces never
            // matches; if two keys share a name, the first in dictionary enumeration order wins.
            var q = from item in names
                    where item.Value.ToLower() == value.ToLower()
                    select item.Key;

            if (!q.IsNullOrEmpty())
            {
                eType = q.First();
            }

            return eType;
        }

        /// <summary>
        /// Forward lookup; a key with no entry gives an empty string, and a found name is returned
        /// trimmed.
        /// </summary>
        public static string GetEnumDictionaryValue<T>(Dictionary<T, string> names, T findKey)
        {
            string enumName; 

            if (!names.TryGetValue(findKey, out enumName))
            {
                enumName = string.Empty;
            }

            return enumName.Trim();
        }

        /// <summary>
        /// Flattens the first table of the DataSet into nested dictionaries: the outer keys are row
        /// positions as strings ("0", "1", ...), each inner dictionary maps column name to the
        /// value's text. DBNull values become empty strings, and when htmlEncodeValue is set each
        /// value is also trimmed and HTML-encoded. A DataSet without rows gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, object> DataSetToJSON(DataSet dataset, bool htmlEncodeValue)
        {
            Dictionary<string, object>  jsonData = new Dictionary<string, object>();

            if (Helper.GetDataSetRowCount(dataset) > 0)
            {
                int rowCount = 0;

                foreach (DataRow dr in Helper.GetDataSetRows(dataset))
                {
                    Dictionary<string, object> jsonRow = new Dictionary<string, object>();

                    foreach (DataColumn dc in dataset.Tables[0].Columns)
                    {
                        if (htmlEncodeValue)
                        {
                            jsonRow.Add(dc.ColumnName, Encode(dr[dc.ColumnName].ToString(), EncodeType.HTMLEncode));
                        }
                        else
                        {
                            jsonRow.Add(dc.ColumnName, dr[dc.ColumnName].ToString());
                        }
                    }

                    // The position counter starts at zero and increases once per row, so keys
                    // follow table order and are unique.
                    jsonData.Add(rowCount.ToString(), jsonRow); rowCount++;
                }
            }

            return jsonData;
        }

        /// <summary>
        /// Defaults to HTML-encoding every value.
        /// </summary>
        public static Dictionary<string, object> DataSetToJSON(DataSet dataset)
        {
            return DataSetToJSON(dataset, true);    // true = HTMLEncodeValue, as "default" value
        }

        /// <summary>
        /// Builds scheme, host, optional port and application path of the current request into one
        /// URL without a trailing slash; outside a request it returns an empty string.
        /// </summary>
        public static string GetFullyQualifiedApplicationPath()
        {
            string fullyQualifiedPath = string.Empty;

            if (HttpContext.Current == null)
            {
                return fullyQualifiedPath;
            }

            Uri inputUrl = HttpContext.Current.Request.Url;
            // The port is left out whenever it is 80 or 443, whatever the scheme, so only other
            // ports such as 8080 appear in the result.
            bool defaultPort = ((inputUrl.Port == 80) || (inputUrl.Port == 443));

            fullyQualifiedPath = string.Format("{0}://{1}{2}{3}",
                                                 inputUrl.Scheme,
                                                 inputUrl.Host,
                                                 defaultPort ? string.Empty : ":" + inputUrl.Port,
                                                 HttpContext.Current.Request.ApplicationPath);

            if (fullyQualifiedPath.EndsWith("/"))
            {
                fullyQualifiedPath = fullyQualifiedPath.Substring(0, fullyQualifiedPath.Length - 1);
            }

            return fullyQualifiedPath;
        }

        /// <summary>
        /// Returns a new table with the same schema holding only the rows that match
        /// filterExpression, in the order given by sortColumn (for example "Name DESC"); the source
        /// table is left unchanged. An empty filter keeps every row.
        /// </summary>
        public static DataTable SortDataTable(DataTable tableToBeSorted, string sortColumn, string filterExpression)
        {
            // Clone copies columns and constraints but no rows, which ImportRow then fills one by
            // one.
            DataTable sortedTable = tableToBeSorted.Clone();

            DataRow[] rows = tableToBeSorted.Select(filterExpression, sortColumn);

            foreach (DataRow row in rows)
            {
                sortedTable.ImportRow(row);
            }

            return sortedTable;
        }

        /// <summary>
        /// Flags lets callers combine options; Replace applies them in a fixed order, not the order
        /// of these values.
        /// </summary>
        [Flags]
        public enum ReplaceType
        {
            Substitute = 1,
            EscapeDoubleQuote = 2,
            EscapeSingleQuote = 4,
            MapNewLine = 8,
            MapQuote = 16,
            MapSingleQuote = 32,
            MapDoubleQuote = 64,
            UrlEncode = 128,
            /// <summary>
            /// Combined value 4 | 8 = 12: escapes single quotes and turns line breaks into
            /// &lt;br/&gt;.
            /// </summary>
            MessageEncode = EscapeSingleQuote | MapNewLine,
        }

        /// <summary>
        /// Trims the value, then applies each requested transformation in a fixed order: HTML
        /// encoding, quote escaping, SQL quote doubling, line-break mapping and finally URL
        /// encoding. Each step works on the previous result, so flags add up; with MessageEncode,
        /// "it's" followed by a newline and "ok" becomes it\\\'s&lt;br/&gt;ok. The value must not
        /// be null.
        /// </summary>
        public static string Replace(string valueToReplace, ReplaceType type)
        {
            valueToReplace = valueToReplace.Trim();

            // HTML encoding runs first, so it turns double quotes into entities before the quote
            // steps can see them, while the <br/> tags added later stay unencoded. Without a
            // current request this step is skipped silently.
            if ((type & ReplaceType.Substitute) == ReplaceType.Substitute)
            {
                if (HttpContext.Current != null)
                {
                    valueToReplace = HttpContext.Current.Server.HtmlEncode(valueToReplace);
                }
            }

            if ((type & ReplaceType.EscapeSingleQuote) == ReplaceType.EscapeSingleQuote)
            {
                // The verbatim string is four characters, three backslashes and a quote, so each
                // single quote becomes \\\' in the output.
                valueToReplace = valueToReplace.Replace("'", @"\\\'"); // can be used to insert quotes into JavaScript
            }

            if ((type & ReplaceType.EscapeDoubleQuote) == ReplaceType.EscapeDoubleQuote)
            {
                valueToReplace = valueToReplace.Replace("\"", "\\\""); // can be used to insert double quotes into HTML tag attributes (eg:  <input type="text" value="\"jom\"" />)
            }

            // If MapQuote and MapSingleQuote are both set, single quotes are doubled twice, so one
            // quote becomes four.
            if ((type & ReplaceType.MapQuote) == ReplaceType.MapQuote)
            {
                valueToReplace = valueToReplace.Replace("'", "''"); // use this format to make it "SQL safe", when inserting into database
            }

            if ((type & ReplaceType.MapSingleQuote) == ReplaceType.MapSingleQuote)
            {
                valueToReplace = valueToReplace.Replace("'", "''").Replace("\"", "\"\""); // specifically maps both single and double quotes to SQL-friendly values
            }

            if ((type & ReplaceType.MapDoubleQuote) == ReplaceType.MapDoubleQuote)
            {
                valueToReplace = valueToReplace.Replace("\"", "\"\""); // specifically maps double quotes to SQL-friendly values
            }

            // Pairs are replaced before single characters, so a CRLF becomes one <br/>, not two.
            if ((type & ReplaceType.MapNewLine) == ReplaceType.MapNewLine)
            {
                valueToReplace = valueToReplace.Replace("\r\n", "<br/>").Replace("\n\r", "<br/>").Replace("\n", "<br/>").Replace("\r", "<br/>");
            }
            
            // Runs last so it also encodes any <br/> or escapes added above; like the HTML step it
            // is skipped without a current request.
            if ((type & ReplaceType.UrlEncode) == ReplaceType.UrlEncode)
            {
                if (HttpContext.Current != null)
                {
                    valueToReplace = HttpContext.Current.Server.UrlEncode(valueToReplace);
                }
            }

            return valueToReplace;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders. The method returns
        /// true in every case where nothing throws, including an empty path where nothing is
        /// created, and I/O errors propagate to the caller.
        /// </summary>
        public static bool CreateDirectoriesInPath(string dirPath)
        {
            if (!string.IsNullOrEmpty(dirPath))
            {
                if (!System.IO.Directory.Exists(dirPath))
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a tick count into a UTC DateTime; zero or negative ticks, and counts beyond the
        /// range DateTime accepts (whose constructor throws), both give null.
        /// </summary>
        public static DateTime? GetDateTimeUTCFromTicks(long ticks)
        {
            DateTime? theDate = null;

            // http://msdn.microsoft.com/en-us/library/system.timezone.currenttimezone.aspx
            if (ticks > 0)
            {
                try
                {
                    theDate = new DateTime(ticks, DateTimeKind.Utc);
                }
                catch { }
            }

            return theDate;
        }

        /// <summary>
        /// Treats dateValue as a wall-clock time in the named Windows time zone and converts it to
        /// UTC. With no zone id the value is returned unchanged, and an unknown id, a Kind that
        /// does not match the zone, or a time that zone skips makes the conversion throw, which is
        /// caught and gives null.
        /// </summary>
        public static DateTime? ConvertDateTimeConfigToUTC(DateTime? dateValue, string timeZoneId)
        {
            DateTime? convertedDate = null;

            if (dateValue != null)
            {
                if (!string.IsNullOrEmpty(timeZoneId))
                {
                    try
                    {
                        TimeZoneInfo tzInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);

                        convertedDate = TimeZoneInfo.ConvertTimeToUtc(dateValue.Value, tzInfo);
                    }
                    catch { }
                }
                else
                {
                    convertedDate = dateValue.Value;
                }
            }

            return convertedDate;
        }

        /// <summary>
        /// Converts a UTC time to wall-clock time in the named zone; an empty zone id returns the
        /// value unchanged, and any failure, such as an unknown id or a Local-kind input, gives
        /// null.
        /// </summary>
        public static DateTime? ConvertDateTimeUTCToConfig(DateTime? dateValue, string timeZoneId)
        {
            DateTime? convertedDate = null;

            if (dateValue != null)
            {
                if (!string.IsNullOrEmpty(timeZoneId))
                {
                    try
                    {
                        TimeZoneInfo tzInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);

                        convertedDate = TimeZoneInfo.ConvertTimeFromUtc(dateValue.Value, tzInfo);
                    }
                    catch { }
                }
                else
                {
                    convertedDate = dateValue.Value;
                }
            }

            return convertedDate;
        }

        /// <summary>
        /// Chains the two helpers: ticks that are not positive, or out of range, become null and
        /// therefore convert to null.
        /// </summary>
        public static DateTime? ConvertDateTimeUTCToConfig(long ticks, string timeZoneId)
        {
            return ConvertDateTimeUTCToConfig(GetDateTimeUTCFromTicks(ticks), timeZoneId);
        }

        /// <summary>
        /// Matches the Comparison&lt;FileInfo&gt; signature, so List&lt;FileInfo&gt;.Sort with it
        /// orders files oldest first by local last-write time.
        /// </summary>
        public static int CompareFileByTime(FileInfo file1, FileInfo file2)
        {
            return DateTime.Compare(file1.LastWriteTime, file2.LastWriteTime);
        }

        public enum AuditRefType
        {
            Unknown = 0,
            UserId = 1,
            DashBoardId = 2,
            VisualUnitId = 3,
            NoteId = 4,
        }

        public enum AuditType
        {
            None = 0,
            SignInSuccess = 1,
            SignInFailure = 2,
            SignOutSuccess = 3,
            SignOutFailure = 4,
            WorkspaceView = 5,
            VisualUnitView = 6,
            ExamLookupView = 7,
            PatientLookupView = 8,
            DrillThruView = 9,
            DrillThruExport = 10,
        }

        public enum ChartSeriesType
        {
            ColumnAsSeries = 1,
            RowAsSeries = 2,
        }

        public enum ChartVariationType
        {
            C_1M_1X_or_1Y = 0,
            C_1M_1X_and_1Y = 1,
            C_1M_2X_or_2Y = 2,
            C_1M_2X_and_1Y = 3,
            C_1M_1X_and_2Y = 4,
            C_1M_2X_and_2Y = 5,
            C_2M_1X_or_1Y = 6,
            C_2M_1X_and_1Y = 7,
            C_3M_1X_or_1Y = 8,
            C_3M_1X_and_1Y = 9,
            C_4M_1X_or_1Y = 10,
            C_4M_1X_and_1Y = 11,
            C_5M_1X_or_1Y = 12,
            C_5M_1X_and_1Y = 13,
        }

        public enum DashBoardShareType
        {
            Personal = 1,
            ByRole = 2,
            Shared = 3,
        }

        public enum DeleteMode
        {
            Check = 1,
            Delete = 2,
        }

        public enum DrillThruType
        {
            Exam = 0,
            FTE = 1,
            Patient = 2,
        }

        public enum HLAggregateFunction
        {
            None = 0,
            Average = 1,
            Maximum = 2,
            Minimum = 3,
            Total = 4,
            Distinct_Count = 5,
        }

        /// <summary>
        /// Several members are aliases sharing a number with an HL-prefixed member, so parsing
        /// either name gives the same value, and turning such a value back into a name may yield
        /// any of its aliases; compare values, not names.
        /// </summary>
        public enum HLDataType
        {
            None = 0,
            HLCount = 1,
            HLMoney = 2,
            HLDuration = 3,
            HLList = 4,
            HLSearchList = 5,
            HLAge = 6,
            HLYear = 7,
            HLQuarter = 8,
            HLMonth = 9,
            HLDate = 10,
            HLTime = 11,
            HLText = 12,
            HLRadiationDose = 13,
            HLNumber = 14,
            Duration = HLDuration,
            Money = HLMoney,
            RadiationDose = HLRadiationDose,
            Measure = HLNumber,
            Number = HLNumber,
            Text = HLText,
            Date = HLDate,
            Time = HLTime,
            DateTime = 15,
        }

        public enum HLFilterValueType
        {
            None = 0,
            Second = 1,
            Minute = 2,
            Hour = 3,
            Day = 4,
            Month = 5,
            Quarter = 6,
            Year = 7,
        }

        public enum HLMetaDataValueType
        {
            Default = 0,
            Filter = 1,
            UserSetting = 2,
        }

        public enum HLOperation
        {
            AdminTasks = 0,
            AdminTasks_ManageUsers = 1,
            AdminTasks_ManageRoleDashboards = 2,
            DashBoard_Add = 3,
            DashBoard_Edit = 4,
            DashBoard_Delete = 5,
            DashBoard_Share = 6,
            DashBoard_AddVisualUnit = 7,
            DashBoard_RemoveVisualUnit = 8,
            DashBoard_Notes = 9,
            DashBoard_Reorder = 10,
            VisualUnit_Add = 11,
            VisualUnit_Edit = 12,
            VisualUnit_Delete = 13,
            AdminTaskGrid = AdminTasks,
            manage_admin_dashboard = AdminTasks,
            Admin_User_Manage = AdminTasks_ManageUsers,
            RoleRead = 14,
            Add = 15,
            Edit = 16,
            Delete = 17,
            View = 18,
            AddTrainer = 19,
            EditTrainer = 20,
            DeleteTrainer = 21,
            ViewTrainer = 22,
            AddLocation = 23,
            EditLocation = 24,
            DeleteLocation = 25,
            ViewLocation = 26,
            ViewClient = 27,
            ViewReports = 28,
        }

        public enum ListenerType
        {
            DICOM = 0,
            HL7 = 1,
            CSV = 2,
            ICS = 3,
            XLS = 4,
            XML = 5,
            /// <summary>
            /// These aliases reuse the numbers of the members above, so only the final member takes
            /// a new value (6).
            /// </summary>
            EXE_HL7 = HL7,
            FILE_Csv = CSV,
            FILE_Ics = ICS,
            FILE_Excel = XLS,
            FILE_Xml = XML,
            EXE_WellsoftEms = 6,
        }

        public enum NotificationRefType
        {
            Unknown = 0,
            UserId = 1,
            DashBoardId = 2,
            VisualUnitId = 3,
            NoteId = 4,
            MetaDataId = 5,
            MetaDataValueId = 6,
        }

        public enum NotificationType
        {
            Unknown = 0,
            AddNote = 1,
            AddHLList = 2,
            ListValueChanged = AddHLList,
        }

        public enum RubricRangeType
        {
            Higher = 1,
            Between = 2,
            Lower = 3,
            /// <summary>
            /// Above and Below are aliases, so range checks must compare values rather than names.
            /// </summary>
            Above = Higher,
            Below = Lower,
        }

        public enum SortOrder
        {
            Ascending = 0,
            Descending = 1,
        }

        public enum SortOrderViewType
        {
            Table = 0,
            Chart = 1,
            Ascending = 2,
            Descending = 3,
            ByMeasureCalc = 4,
        }

        public enum SqlDataType
        {
            None = 0,
            Int = 1,
            Decimal = 2,
            Text = 3,
            Date = 4,
            Time = 5,
            DateTime = 6,
        }

        public enum SqlJoinType
        {
            Inner = 0,
            Left = 1,
            Right = 2,
        }

        public enum SqlTableType
        {
            Dimension = 0,
            Date = 1,
            Time = 2,
            Fact = 3,
        }

        public enum TargetType
        {
            NotSet = 0,
            StayUnder = 1,
            StayCloseTo = 2,
            AimToExceed = 3,
            /// <summary>
            /// Each alias equals one of the first four values, so the enum holds just four distinct
            /// numbers (0 to 3).
            /// </summary>
            None = NotSet,
            Minimize = StayUnder,
            Bullseye = StayCloseTo,
            Maximize = AimToExceed,
        }

        public enum UserPreference
        {
            ShowFirstTimeHelpWorkspace = 0,
            CurrentDashBoardId = 1,
            TempVUNumber = 2,
            EmailSummaryReport = 3,
            EmailNewNotes = 4,
            EmailNewDictValues = 5,
            EmailListenerActivity = 6,
            DashBoardId = CurrentDashBoardId,
        }

        public enum UserStatus
        {
            Registered = 1,
            Confirmed = 2,
            Approved = 3,
            Rejected = 4,
            Deleted = 5,
            /// <summary>
            /// Pending shares the value 2 with Confirmed, so stored data cannot tell them apart.
            /// </summary>
            Pending = Confirmed,
        }

        /// <summary>
        /// Many aliases collapse onto the first five values; LabAdmin and Trainer are the only new
        /// numbers, 5 and 6.
        /// </summary>
        public enum UserType
        {
            InvalidUser = 0,
            SystemAdmin = 1,
            CustomerAdmin = 2,
            PowerUser = 3,
            SimpleUser = 4,
            None = InvalidUser,
            Unknown = InvalidUser,
            NA = InvalidUser,
            Root = SystemAdmin,
            SuperAdmin = SystemAdmin,
            Superuser = SystemAdmin,
            Admin = CustomerAdmin,
            Basic = SimpleUser,
            LabAdmin = 5,
            Trainer = 6,
        }

        public enum VisualUnitViewerType
        {
            Unknown = 0,
            Table = 1,
            SVU = 2,
            Chart_Pie = 3,
            Chart_Bar = 4,
            Chart_Line = 5,
            Chart_StackedBar = 6,
            /// <summary>
            /// The lower-case and alternate chart names are aliases of the six numbered viewers;
            /// only BarTwoAxis and LineTwoAxis add new values, 7 and 8.
            /// </summary>
            grid = Table,
            HorizontalCardinal = SVU,
            Piechart = Chart_Pie,
            Bar = Chart_Bar,
            ColumnChart = Chart_Bar,
            barChart = Chart_Bar,
            Line = Chart_Line,
            LineChart = Chart_Line,
            StackedBarChart = Chart_StackedBar,
            BarTwoAxis = 7,
            LineTwoAxis = 8,
        }

    }
}
