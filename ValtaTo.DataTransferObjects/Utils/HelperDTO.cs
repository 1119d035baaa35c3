/*
 * Declares shared string constants: bracketed tokens such as [ColumnName], [AliasName1] and
 * [FieldName], plus ColumnNameText, which is the same word without brackets.
 */
namespace ValtaTo.DataTransferObjects.Utils
{
    public static class HelperDTO
    {
        public const string AsPerUserSetting = "[asPerUserSetting]";
        public const string AliasName = "[AliasName]";
        public const string AliasName1 = "[AliasName1]";
        public const string AliasName2 = "[AliasName2]";
        public const string ColumnNameText = "ColumnName";
        public const string ColumnName = "[ColumnName]";
        public const string ColumnName1 = "[ColumnName1]";
        public const string ColumnName2 = "[ColumnName2]";
        public const string FieldName = "[FieldName]";
    }
}
