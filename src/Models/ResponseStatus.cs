/*
 * ResponseStatus pairs a ResultCode with optional error text; ResponseStatusBase carries an
 * optional status, and ServiceResponseInfo extends it with optional raw response JSON.
 */
namespace Selridex.MobileApp.Models
{
    public class ResponseStatus
    {
        public ResultCode responseStatus { get; set; }
        public string ?error { get; set; }
    }

    public class ResponseStatusBase
    {
        public ResponseStatus ?status { get; set; }
    }

    public class ServiceResponseInfo : ResponseStatusBase
    {
        public string? responseJson { get; set; }
    }
}
