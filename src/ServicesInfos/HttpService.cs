/*
 * Sends HTTP GET and POST requests through HttpWebRequest and returns the response body as text.
 * GetAsync and PostAsync turn an object's public properties into URL-encoded name=value pairs
 * joined by '&', used as a query string or a form body. Both add an Authorization header and a
 * 30-second timeout, then go through SendGetAsync or SendPostAsync into the shared
 * SendRequestAsync. Non-success status codes and timeouts come back as exceptions from the
 * request, not as return values.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace ServicesInfos
{
    public static class HttpService
    {
        public const string HttpStateOk = "success";
        // 공통 요청 메서드
        private static async Task<string> SendRequestAsync(string url, string method, string requestData = null, Dictionary<string, string> headers = null, int timeoutInSeconds = 20)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // Seconds become milliseconds, e.g. 30 becomes 30000.
            request.Timeout = timeoutInSeconds * 1000;
            request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";

            // 헤더 추가
            if (headers != null)
            {
                // These settings apply only when a header dictionary is passed; both public
                // callers always pass one.
                request.PreAuthenticate = true;
                request.Accept = "*/*";

                foreach (var header in headers)
                {
                    // Assigning through the indexer replaces any existing value for that header
                    // name instead of adding a second one.
                    request.Headers[header.Key] = header.Value;
                }
            }

            // Only a POST with non-null data writes a body. PostAsync passes "" when it has no
            // object, which writes a zero-length body with ContentLength 0.
            if (method == "POST" && requestData != null)
            {
                // POST 요청 시 데이터 전송
                byte[] data = Encoding.UTF8.GetBytes(requestData);
                // ContentLength is the UTF-8 byte count, not the character count, e.g. "é" is one
                // character but two bytes.
                request.ContentLength = data.Length;

                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }
            }

            using (WebResponse response = await request.GetResponseAsync())
            {
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return await reader.ReadToEndAsync(); // 비동기로 응답 읽기
                }
            }
        }

        // GET 요청 메서드
        private static Task<string> SendGetAsync(string url, Dictionary<string, string> headers = null, int timeoutInSeconds = 20)
        {
            return SendRequestAsync(url, "GET", null, headers, timeoutInSeconds);
        }

        // POST 요청 메서드
        private static Task<string> SendPostAsync(string url, string requestData, Dictionary<string, string> headers = null, int timeoutInSeconds = 20)
        {
            return SendRequestAsync(url, "POST", requestData, headers, timeoutInSeconds);
        }

        // 사용자 정의 객체를 쿼리 스트링으로 변환하는 GET 요청 메서드
        public static async Task<string> GetAsync(string url, object queryParams = null)
        {
            // 토큰을 Authorization 헤더에 추가
            string token = "";
            // The header is always sent, carrying whatever token holds, which is an empty string
            // here.
            var headers = new Dictionary<string, string>
            {
                { "Authorization", token }
            };
            int timeoutInSeconds = 30;

            // 사용자 정의 객체를 쿼리 스트링으로 변환
            string queryString = queryParams != null
                ? "?" + string.Join("&", queryParams.GetType().GetProperties()
                    .Select(prop => $"{prop.Name}={WebUtility.UrlEncode(prop.GetValue(queryParams, null)?.ToString())}"))
                : string.Empty;

            // Example: new { a = 1, b = "x y" } appends "?a=1&b=x+y" to url. An object with no
            // public properties appends a lone "?".
            return await SendGetAsync(url + queryString, headers, timeoutInSeconds);
        }

        // POST 요청 메서드 (비동기)
        public static async Task<string> PostAsync(string url, object requestData = null)
        {
            // 토큰을 Authorization 헤더에 추가
            string token = "";
            var headers = new Dictionary<string, string>
            {
                { "Authorization", token }
            };
            int timeoutInSeconds = 30;

            string postData = "";
            // 사용자 정의 객체를 x-www-form-urlencoded로 변환
            if (requestData != null)
            {
                var formData = new List<string>();
                foreach (var prop in requestData.GetType().GetProperties())
                {
                    var value = prop.GetValue(requestData, null);
                    // A null property value encodes to null and interpolates as empty, giving e.g.
                    // "note=".
                    formData.Add($"{prop.Name}={WebUtility.UrlEncode(value?.ToString())}");
                }
                // Example: new { id = 5, name = "a&b" } gives "id=5&name=a%26b".
                postData = string.Join("&", formData); // x-www-form-urlencoded 형식
            }

            return await SendPostAsync(url, postData, headers, timeoutInSeconds);
        }
    }
}
