namespace IntranetAlvatec.Models.Api
{
    /// <summary>
    /// Answer of a password reset: Responsecode "ko" with the reason in Message when it failed.
    /// </summary>
    public class RecoverKeyApiModel
    {
        public string Responsecode { get; set; }
        public string Message { get; set; }
    }
}
