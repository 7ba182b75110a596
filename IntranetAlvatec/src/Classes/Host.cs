namespace IntranetAlvatec.Classes
{
    public class Host
    {
        public string Protocol { get; private set; }
        public string DomainUrl { get; private set; }

        public int Port { get; private set; }

        public string BaseUrl
        {
            get
            {
                return $"{Protocol}://{DomainUrl}" + (Port != 80 ? $":{Port}" : string.Empty);
            }
        }

        public Host(string domainurl, string protocol = "https", int port = 80)
        {
            DomainUrl = domainurl;
            Protocol = protocol;
            Port = port;
        }
    }
}
