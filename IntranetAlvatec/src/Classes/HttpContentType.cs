/*
 * MIME type strings for form-encoded and JSON HTTP request bodies.
 */
namespace IntranetAlvatec.Classes
{
    public static class HttpContentType
    {
        public const string x_www_form_urlencoded = "application/x-www-form-urlencoded";
        public const string json = "application/json";
    }
}
