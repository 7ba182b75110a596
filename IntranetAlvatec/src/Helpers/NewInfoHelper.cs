namespace IntranetAlvatec.Helpers
{
    public static class NewInfoHelper
    {
        /// <summary>
        /// The number a likes field carries; 0 when it is empty or not a number.
        /// </summary>
        public static int FormatLikeInfo(string value)
        {
            return int.TryParse(value, out int number) ? number : 0;
        }
    }
}
