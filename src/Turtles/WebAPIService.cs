/*
 * Requests a coupon code from a fixed web endpoint using HTTP basic authentication. The
 * constructor starts a reachability poll, loads a bundled text resource, reverses a character
 * shift on it and deserialises it into Data, whose fields are decoded on demand into the
 * credential pair and the program value. GetCouponCode posts the program and the token as form
 * data and reports through the callback whether a code came back; it fails at once while the poll
 * reports no internet. The poll updates IsInternetDisabled every three seconds and raises
 * InternetStatusUpdateEvent only when the state flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CI.HttpClient;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    //This is a public service access for the Web API
    public class WebAPIService : IBootstrapService
    {
        /// <summary>
        /// Callback arguments: a success flag, the coupon code (empty on failure), the HTTP status
        /// and the raw response text.
        /// </summary>
        public delegate void WebAPIRespone(bool success, string couponCode, HttpStatusCode statusCode, string fullOutput);

        [Serializable]
        private class Data
        {
            [SerializeField]
            public string A;
            [SerializeField]
            public string B;
            [SerializeField]
            public string C;
            [SerializeField]
            public short X;

            public Func<string, int, string> F;

            /// <summary>
            /// Base64-decodes the stored value as UTF-8, then shifts each character back by X
            /// through F; F must be set before any call.
            /// </summary>
            public string GetValue(string keyname)
            {
                return F.Invoke(Encoding.UTF8.GetString(Convert.FromBase64String(keyname)), -X);
            }
        }


        private const string URL = "https://coupons.example/api/v3/codeout/";

        public bool IsInternetDisabled { get; private set; }
        public event Action<bool> InternetStatusUpdateEvent;

        private readonly Uri couponCodeUri;
        private readonly HttpClient client;

        private Data d = new Data();
        private readonly string token = "";

        public WebAPIService(CoroutineService coroutineService)
        {
            coroutineService.StartCoroutine(InternetAvailabilityCheckRoutine(), this);

            //Load the data and deserialize it
            string output = ShiftCharacters(((TextAsset)Resources.Load("API_DATA", typeof(TextAsset))).text, -13);
            // The delegate field is not serialised, so F is assigned after deserialisation and
            // before the GetValue calls that follow.
            d = JsonUtility.FromJson<Data>(output);
            d.F = ShiftCharacters;

            //Set up credentials for basic HTTP REST API 
            token = Convert.ToBase64String(Encoding.UTF8.GetBytes(d.GetValue(d.A) + ":" + d.GetValue(d.B)));

            //Prepare connection information
            couponCodeUri = new Uri(URL);
            client = new HttpClient();
            client.Headers.Add(HttpRequestHeader.Authorization, "Basic " + token);
            // Sets a process-wide callback: every connection going through ServicePointManager
            // then accepts a certificate only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = CertifyServer;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        public void GetCouponCode(WebAPIRespone webAPIRespone)
        {
            if (IsInternetDisabled)
            {
                // Fails synchronously with BadRequest and sends no request.
                webAPIRespone.Invoke(false, "", HttpStatusCode.BadRequest, "Internet disabled on device");
                return;
            }
            Debug.Log("<color=yellow>Sent request for a coupon</color>");

            IEnumerable<KeyValuePair<string, string>> pairs = new Dictionary<string, string>()
            {
                { "program",d.GetValue(d.C)},
                { "token",token}
            }.Where(pair => pair.Value != null);

            FormUrlEncodedContent content = new FormUrlEncodedContent(pairs.ToDictionary(pair => pair.Key, pair => pair.Value));
            // Runs the lambda when the client receives a response, passing the caller's delegate
            // through to ReceiveResponse.
            client.Post(couponCodeUri, content, (respone, fullResponse) => ReceiveResponse(respone, webAPIRespone, fullResponse));
        }

        private void ReceiveResponse(HttpResponseMessage<string> rawResponse, WebAPIRespone webAPIRespone, string fullResponse)
        {
            if (rawResponse.IsSuccessStatusCode)
            {
                // A success status alone is not accepted: a body containing <, !, $, a space or
                // the word unauthorized in any case is treated as a failure, so an HTML page
                // returned with status 200 is not taken as a code.
                if (rawResponse.Data.Contains("<") || rawResponse.Data.Contains("!") || rawResponse.Data.Contains("$") || rawResponse.Data.Contains(" ") || rawResponse.Data.ToLower().Contains("unauthorized"))
                {
                    Debug.LogWarning("Invalid server response");
                    webAPIRespone.Invoke(false, "", rawResponse.StatusCode, fullResponse);
                    return;
                }
                Debug.Log("<color=magenta> We got code: " + rawResponse.Data + "</color>");
                webAPIRespone.Invoke(true, rawResponse.Data, rawResponse.StatusCode, fullResponse);
            }
            else
            {
                Debug.LogWarning(rawResponse.Exception);
                webAPIRespone.Invoke(false, "", rawResponse.StatusCode, fullResponse);
            }
        }

        private bool CertifyServer(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private IEnumerator InternetAvailabilityCheckRoutine()
        {
            while (true)
            {
                // Only transitions raise the event; the property starts false, so a device that is
                // online from the start never fires it.
                if (Application.internetReachability != NetworkReachability.NotReachable && IsInternetDisabled )
                {
                    IsInternetDisabled = false;
                    InternetStatusUpdateEvent?.Invoke(IsInternetDisabled);
                }
                else if ((Application.internetReachability == NetworkReachability.NotReachable) && !IsInternetDisabled )
                {
                    IsInternetDisabled = true;
                    InternetStatusUpdateEvent?.Invoke(IsInternetDisabled);
                }

                yield return new WaitForSeconds(3);
            }
        }

        /// <summary>
        /// Shifts each UTF-16 code unit by offset and wraps past the char range by adding or
        /// subtracting char.MaxValue; for example, 'a' with offset 1 becomes 'b'.
        /// </summary>
        internal static string ShiftCharacters(string text, int offset)
        {
            int maxValue = Convert.ToInt32(char.MaxValue);
            int minValue = Convert.ToInt32(char.MinValue);
            char[] characters = text.ToCharArray();
            for (int i = 0; i < characters.Length; i++)
            {
                int shifted = Convert.ToInt32(characters[i]) + offset;
                if (shifted > maxValue)
                {
                    shifted -= maxValue;
                }
                else if (shifted < minValue)
                {
                    shifted += maxValue;
                }
                characters[i] = Convert.ToChar(shifted);
            }
            return new string(characters);
        }
    }
}
