/*
 * Sends the login request to the transfers server and turns the answer into an ApiResult, while
 * network failures and timeouts become a failed result. The server address is read from
 * preferences on every call, so a changed address applies to the next request. One HttpClient with
 * a 30-second timeout is shared by all calls.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Transfers.MobileDroid
{
    public class ApiResult
    {
        public bool isOK { get; set; }
        public string Content { get; set; }
        public string StatusCode { get; set; }
    }

    /// <summary>
    /// Calls to the transfers server, whose address is the "apiUrl" preference.
    /// </summary>
    public class API
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static string BaseUrl => Preferences.Get("apiUrl", "http://localhost:5080/");

        /// <summary>
        /// Never throws: a server that does not answer gives StatusCode "RequestTimeout".
        /// </summary>
        public async Task<ApiResult> Login(object query)
        {
            try
            {
                var body = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(new Uri(new Uri(BaseUrl), "api/account/login"), body);
                return new ApiResult
                {
                    isOK = response.IsSuccessStatusCode,
                    Content = await response.Content.ReadAsStringAsync(),
                    StatusCode = response.StatusCode.ToString()
                };
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return new ApiResult { isOK = false, StatusCode = HttpStatusCode.RequestTimeout.ToString() };
            }
        }
    }
}
