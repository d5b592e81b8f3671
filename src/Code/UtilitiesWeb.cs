/*
 * Sends HTTP requests through one shared HttpClient and turns the outcome into a
 * ServiceResponseInfo. ServiceRequestApiAsync calls ServiceRequestJsonAsync, which calls
 * ServiceRequestStreamAsync, so the body bytes become a string and then a status plus object JSON.
 * The client is built lazily on the first read of httpClient, or eagerly by calling
 * ConfigureUtilities, which replaces any earlier client. Exceptions raised anywhere in that chain
 * are caught in ServiceRequestApiAsync and returned as a result code instead.
 */
using Selridex.MobileApp.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace Selridex.MobileApp.Code
{
    #region public static class UtilitiesWeb -------------------------------------------------------
    public static class UtilitiesWeb
    {
        //================ static data ==============================================================
        static private HttpClientHandler? clientHandlerLive;

        private static HttpClient _httpClient= null!;
        static private HttpClient httpClient
        {
            get
            {
                // The field starts as null!, so the first read builds the handler and the client
                // before any request uses them.
                if (_httpClient == null)
                    ConfigureUtilities();
                return _httpClient!;
            }
            set=> _httpClient = value;
        }

        //================ handling configuration ===================================================
        public static void ConfigureUtilities()
        {
            clientHandlerLive = new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual
            };

            _httpClient = new HttpClient(clientHandlerLive);
            // Must follow the assignment above: before it, the getter would see a null field and
            // call ConfigureUtilities again, recursing without end. A request longer than 15
            // seconds is cancelled with TaskCanceledException, which ServiceRequestApiAsync
            // reports as noConnection.
            httpClient.Timeout = TimeSpan.FromSeconds(15);
        }

        #region request handling
        //===========================================================================================
        static public async Task<byte[]> ServiceRequestStreamAsync(string url, Dictionary<string,string>? headers, string content)
        {
            using var message = new HttpRequestMessage();
            message.RequestUri = new Uri(url);

            // The verb follows the body: empty content sends a GET with no body, and any other
            // content sends a POST carrying it as StringContent, which is labelled text/plain in
            // UTF-8.
            if(UtilitiesLocal.IsEmpty(content))
                message.Method = HttpMethod.Get;
            else
            {
                message.Method = HttpMethod.Post;
                message.Content = new StringContent(content);
            }

            if (headers != null && headers.Count > 0)
            {
                // These go on the request headers, not the content headers, so Add throws for a
                // content header such as Content-Type; ServiceRequestApiAsync turns that into
                // internalError.
                foreach (var header in headers)
                    message.Headers.Add(header.Key, header.Value);
            }

            // The status code is not inspected here. An error response's body is returned like a
            // success body, and the parsing in ServiceRequestApiAsync decides what it means.
            var response = await httpClient.SendAsync(message).ConfigureAwait(false);
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        //===========================================================================================
        static public async Task<string> ServiceRequestJsonAsync(string url, Dictionary<string,string>? headers, string content)
        {
            var bytes = await ServiceRequestStreamAsync(url, headers, content).ConfigureAwait(false);
            // A null or empty body becomes string.Empty, which ServiceRequestApiAsync then treats
            // as missing data.
            if (bytes==null || bytes.Length==0)
                return string.Empty;

            return  UtilitiesLocal.BytesToString(bytes) ;
        }

        //===========================================================================================
        static public async Task<ServiceResponseInfo> ServiceRequestApiAsync(string url, Dictionary<string,string>? headers, string content)
        {
            // Network failures (HttpRequestException, SocketException and timeout cancellation)
            // give noConnection. An empty body, an unrecognised status or any other exception
            // gives internalError. Every failure carries the exception message and a null
            // responseJson.
            try
            {
                string response = await ServiceRequestJsonAsync(url, headers, content).ConfigureAwait(false);
                if (UtilitiesLocal.IsEmpty(response))
                    throw new Exception("No Data Returned");

                var status = UtilitiesLocal.GetResponseStatus(response);
                // A non-null parsed status means the format matched. Its status member and the
                // extracted object JSON are passed back unchanged.
                if( status != null )
                    return new ServiceResponseInfo { status = status.status, responseJson = UtilitiesLocal.GetResponseObjectJson(response) };

                throw new Exception("Response Format Mismatch Error!");
            }
            catch (HttpRequestException exn)
            {
                return new ServiceResponseInfo { status = new ResponseStatus { responseStatus = ResultCode.noConnection, error = exn.Message }, responseJson = null };
            }
            catch (SocketException exn)
            {
                return new ServiceResponseInfo { status = new ResponseStatus { responseStatus = ResultCode.noConnection, error = exn.Message }, responseJson = null };
            }
            catch (TaskCanceledException exn)
            {
                return new ServiceResponseInfo { status = new ResponseStatus { responseStatus = ResultCode.noConnection, error = exn.Message }, responseJson = null };
            }
            catch(Exception exn)
            {
                // This catch-all must stay last, because C# rejects a general catch placed before
                // the specific ones it would hide.
                return new ServiceResponseInfo { status = new ResponseStatus { responseStatus = ResultCode.internalError, error = exn.Message }, responseJson = null };
            }
        }

        #endregion

    }
    #endregion
}
