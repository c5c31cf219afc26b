namespace MovieMaker.Bll.Services
{
    public static class CubeLUTFilesService
    {
        /// <summary>
        /// The label that means no LUT.
        /// </summary>
        public const string NoneLut = "None";
    }
}
