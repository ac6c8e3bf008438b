/*
 * Sends HTTP requests for the service classes and turns the replies into objects or text. Each
 * call joins BaseUrl, a slash and a relative path, then builds a new request with an ApiKey header
 * and, when a token exists, a Token header. It sends the request through the one injected
 * HttpClient and reads the body. GetAsync and PostJsonAsync choose where the token comes from by
 * platform, while PostAsync always reads preferences and also stores any Token the server sends
 * back. An error status, an HttpRequestException, an unsupported content type or bad JSON is
 * logged and becomes default or null, while other exceptions still propagate.
 */
namespace Infrastructure
{
    using System.Net.Http.Json;
    using Utility;

    /// <summary>
    /// Shared HTTP layer over the injected HttpClient. The headers go on each request, so calls
    /// that run at the same time never share or change them.
    /// </summary>
    public abstract class RestService
    {
        /// <summary>
        /// Supplied by the caller and only sent through here, never disposed, so one client carries
        /// every call a service makes.
        /// </summary>
        private readonly HttpClient Http;
        /// <summary>
        /// Set by each derived constructor; a null value joins as an empty string, leaving the
        /// endpoint as "/" plus the path.
        /// </summary>
        protected string BaseUrl { get; set; }

        public RestService(HttpClient http)
        {
            Http = http;
        }

        public async Task<TResponse> GetAsync<TResponse>(string url, string query = null)
        {
            // Declared outside the try so the finally block can dispose whatever reply arrived, on
            // success and on failure alike.
            HttpResponseMessage response = null;
            try
            {
                // Joined literally, with no slash trimming: a root R and the path
                // "api/v1/Package/Seen" give "R/api/v1/Package/Seen".
                string endPoint = this.BaseUrl + "/" + url;

                // A null, empty or whitespace query adds no "?"; otherwise "PackId=5" gives
                // "R/api/v1/Package/Seen?PackId=5".
                if (!string.IsNullOrWhiteSpace(query))
                {
                    endPoint = endPoint + "?" + query;
                }

                using var request = new HttpRequestMessage(HttpMethod.Get, endPoint);
                request.Headers.Add("ApiKey", Api.Key);
                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android
                        || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS
                        || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI
                        || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.MacCatalyst)
                {
                    // A stored "0" means there is no token, so the header is left off.
                    if (SharedPreference.GetValue(SharedKeys.Token.ToString()) != "0")
                    {
                        request.Headers.Add("Token", SharedPreference.GetValue(SharedKeys.Token.ToString()));
                    }
                }
                else
                {

                    // Other platforms keep the token only in memory; null means no Token header is
                    // sent.
                    if (StaticVariables.Token != null)
                    {
                        request.Headers.Add("Token", StaticVariables.Token);

                    }

                }

                response = await Http.SendAsync(request);

                // A non-2xx status throws HttpRequestException here, which the outer catch logs,
                // so the caller gets default and never sees the error body.
                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        // ReadFromJsonAsync uses the web defaults, so property names match
                        // case-insensitively; a body of JSON null yields null.
                        return await response.Content.ReadFromJsonAsync<TResponse>();
                    }
                    catch (NotSupportedException ex)
                    {
                        // Parse failures are only written to debug output and fall through to the
                        // default return.
                        var exc = $"Exception: {ex.Message} - The content type is not supported.";
                        System.Diagnostics.Debug.WriteLine(exc);
                    }
                    catch (System.Text.Json.JsonException ex)
                    {
                        var exc = $"Exception: {ex.Message} - Invalid JSON.";
                        System.Diagnostics.Debug.WriteLine(exc);
                    }

                }
            }
            catch (HttpRequestException httpReqEx)
            {
                var exc = $"Exception: {httpReqEx.Message}";
                System.Diagnostics.Debug.WriteLine(exc);
            }
            finally
            {
                // Runs after the awaited read in the return statement, so the body is fully parsed
                // before the reply is disposed.
                response?.Dispose();
            }
            // Reached on every handled failure; for reference types this is null, so callers must
            // check for it.
            return default(TResponse);
        }


        /// <summary>
        /// Uses the same send path as GetAsync, with a JSON body added, and stores any Token the
        /// server returns, so later calls send the new token.
        /// </summary>
        public async Task<O> PostAsync<I, O>(string url, I viewModel)
        {
            HttpResponseMessage response = null;
            try
            {
                string endPoint = this.BaseUrl + "/" + url;
                // JsonContent.Create serializes viewModel as application/json when the request is
                // sent.
                using var request = new HttpRequestMessage(HttpMethod.Post, endPoint) { Content = JsonContent.Create(viewModel) };
                request.Headers.Add("ApiKey", Api.Key);

                // Unlike the other two methods, this always reads the token from preferences,
                // whatever the platform.
                if (SharedPreference.GetValue(SharedKeys.Token.ToString()) != "0")
                {
                    request.Headers.Add("Token", SharedPreference.GetValue(SharedKeys.Token.ToString()));
                }

                response = await Http.SendAsync(request);

                response.EnsureSuccessStatusCode();

                try
                {
                    // Only the first Token value is kept, and a "0" is not stored, so the earlier
                    // token stays; any error here is swallowed so the body can still be read.
                    if (response.Headers.Contains("Token"))
                    {
                        var token = response.Headers.GetValues("Token").First();
                        if (token != "0")
                        {
                            SharedPreference.AddValue(SharedKeys.Token.ToString(), token);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }

                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        return await response.Content.ReadFromJsonAsync<O>();
                    }
                    catch (NotSupportedException)
                    {
                        Console.WriteLine("The content type is not supported.");
                    }
                    catch (System.Text.Json.JsonException)
                    {
                        Console.WriteLine("Invalid JSON.");
                    }

                }
            }
            catch (HttpRequestException httpReqEx)
            {
                // Logged to the console rather than to debug output; the result is still
                // default(O).
                Console.WriteLine(httpReqEx.Message);
            }
            finally
            {
                response?.Dispose();
            }

            return default(O);
        }

        /// <summary>
        /// Returns the body as raw text with no parsing, and unlike PostAsync it does not store a
        /// returned Token header.
        /// </summary>
        public async Task<string> PostJsonAsync<I>(string url, I viewModel)
        {
            HttpResponseMessage response = null;
            try
            {
                string endPoint = this.BaseUrl + "/" + url;
                using var request = new HttpRequestMessage(HttpMethod.Post, endPoint) { Content = JsonContent.Create(viewModel) };
                request.Headers.Add("ApiKey", Api.Key);

                if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android
                        || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS
                        || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI
                        || Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.MacCatalyst)
                {
                    if (SharedPreference.GetValue(SharedKeys.Token.ToString()) != "0")
                    {
                        request.Headers.Add("Token", SharedPreference.GetValue(SharedKeys.Token.ToString()));
                    }
                }
                else
                {

                    if (StaticVariables.Token != null)
                    {
                        request.Headers.Add("Token", StaticVariables.Token);

                    }

                }



                response = await Http.SendAsync(request);

                response.EnsureSuccessStatusCode();

                if (response.IsSuccessStatusCode)
                {
                    try
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    catch (NotSupportedException)
                    {
                        Console.WriteLine("The content type is not supported.");
                    }
                    catch (System.Text.Json.JsonException)
                    {
                        Console.WriteLine("Invalid JSON.");
                    }

                }
            }
            catch (HttpRequestException httpReqEx)
            {
                Console.WriteLine(httpReqEx.Message);
            }
            finally
            {
                response?.Dispose();
            }

            // Null for every handled failure, so an empty string means the server really sent an
            // empty body.
            return null;
        }

    }

}
