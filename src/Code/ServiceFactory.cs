/*
 * Supplies the service URL template, read from SELRIDEX_SERVICE_URL or a built-in default, with
 * placeholders for the method name and the request hash.
 */
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Code
{
    internal static class ServiceFactory
    {
        internal static string webServiceUrl
        {
            get { return Environment.GetEnvironmentVariable("SELRIDEX_SERVICE_URL") ?? @"https://service.example?module=mobileAppService&name={0}&secret={1}"; }
        }
    }
}
