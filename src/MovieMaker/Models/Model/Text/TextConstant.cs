namespace MovieMaker.Models.Model.Text
{
    public static class TextConstant
    {
        /// <summary>
        /// The TextType of a text template.
        /// </summary>
        public const string _TextTemplate = "_TextTemplate";
    }
}
