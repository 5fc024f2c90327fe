namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms.DCG
{
    /// <summary>
    /// The kinds of user-defined field, as the numbers UserDefinedFieldDTO.FieldType holds:
    /// a yes/no field, a choice of one option, and a choice of several options (tags).
    /// </summary>
    public static class UserDefinedFieldType
    {
        public const int Boolean = 1;
        public const int MultipleSelection = 8;
        public const int Tag = 9;
    }
}
