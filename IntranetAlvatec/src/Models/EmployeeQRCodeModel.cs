namespace IntranetAlvatec.Models
{
    /// <summary>
    /// Content of the employee card's QR code.
    /// </summary>
    public class EmployeeQRCodeModel
    {
        public string Id { get; set; }
        public string Fullname { get; set; }
    }
}
