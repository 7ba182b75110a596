namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Update status of the app: Status 0 means in service, Version the lowest version allowed
    /// and URL where to download it.
    /// </summary>
    public class UpdateAppModel
    {
        public int Status { get; set; }
        public string Version { get; set; }
        public string URL { get; set; }
    }
}
