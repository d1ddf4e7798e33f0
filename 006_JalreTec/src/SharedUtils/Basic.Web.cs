/*
 * Sends one bearer-authenticated HTTP request and returns either the response body as a string or
 * an Exception, so callers handle failure through Match instead of a catch.
 */
namespace SharedUtils;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

public class Web
{
    public static Union2<string, Exception> Fetch(HttpClient httpClient, HttpMethod method, string url, string token)
    {
        try
        {
            var request = new HttpRequestMessage(method, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // Blocks on the asynchronous send; a transport failure throws here and the catch
            // returns it as the Exception case.
            var response = httpClient.SendAsync(request).Result;
            if (!response.IsSuccessStatusCode)
            {
                return new Union2<string, Exception>(new Exception(response.ToString()));
            }

            return new Union2<string, Exception>(response.Content.ReadAsStringAsync().Result);
        }
        catch (Exception ex)
        {
            return new Union2<string, Exception>(ex);
        }
    }
}
