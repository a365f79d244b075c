/*
 * Manages one in-app web view. After the OBB loader finishes, it creates the web view and its
 * wrapper. It then loads remote URLs directly, or copies bundled streaming assets to persistent
 * storage and opens them as file URLs. Showing the view is refused unless OpenedBrowser has set
 * IsBrowserOpen. Load callbacks record the page being loaded, show the error UI when an http page
 * finishes loading offline, and raise UpdateFowardsBackwardsButton with the navigation state. Most
 * calls expect GenerateWebviewInstance to have run, which IsServiceReady reports.
 */
using System.Collections;
using System.IO;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.OBB;


namespace Turtles
{
    public class WebdataService : IBootstrapService
    {
        #region classes and structs

        /// <summary>
        /// Holds the URL currently loading and when loading began; the started callback sets it and
        /// the loaded callback clears it.
        /// </summary>
        private class LoadingData
        {
            public string URL { get; set; }
            public DateTime StartedLoadingTimestamp { get; set; }
        }

        #endregion

        const float TIMEOUT_SECONDS = 5;
        WebViewObject webViewObject;
        WebViewObjectWrapper webViewObjectWrapper;
        

        LoadingData loadingData;

        /// <summary>
        /// Becomes true only after the wrapper and web view exist and margin requests are wired.
        /// </summary>
        public bool IsServiceReady { get; private set; }
        /// <summary>
        /// Changed only by OpenedBrowser and ClosedBrowser; while it is false,
        /// RequestVisibilityChange refuses to show the view.
        /// </summary>
        public bool IsBrowserOpen { get; private set; }

        public delegate void UpdateFowardsBackwards(bool canGoBackwards, bool canGoForward);
        public event UpdateFowardsBackwards UpdateFowardsBackwardsButton;

        CoroutineService coroutineService;
        PlayerCameraService playerCameraService;
        ResolutionService resolutionService;
        ObbLoaderService obbLoaderService;


        public WebdataService
        (
            CoroutineService coroutineService,
            PlayerCameraService playerCameraService,
            ResolutionService resolutionService,
            ObbLoaderService obbLoaderService
         )
        {
            this.coroutineService = coroutineService;
            this.playerCameraService = playerCameraService;
            this.resolutionService = resolutionService;
            this.obbLoaderService = obbLoaderService;

            // Creation is deferred to a coroutine, so the constructor returns without waiting for
            // the OBB loader. The coroutine uses this service as its context, so ClosedBrowser's
            // StopContext also cancels it if it is still waiting.
            this.coroutineService.StartCoroutine(DelayedStartRoutine(), this);
            
        }

        IEnumerator DelayedStartRoutine()
        {
            // Polls once per frame until the OBB loader reports that it has finished.
            while (!obbLoaderService.IsFinished)
            {
                yield return null;
            }
            GenerateWebviewInstance();
            yield return null;
        }

        public void GenerateWebviewInstance()
        {
            // The wrapper is built before the web view, so the margin subscription and the load
            // callbacks have a wrapper to call.
            webViewObjectWrapper = new WebViewObjectWrapper(playerCameraService, resolutionService);

            Debug.Log("Succesfully made webviewObjectWrapper and started it");

            InitializeWebObject();

            Debug.Log("Succesfully made webviewObject and wrapper. Both have started it");

            // Wrapper margin requests go to the web view that exists now; a later
            // InitializeWebObject does not rebind this handler.
            webViewObjectWrapper.RequestMarginsEvent += webViewObject.SetMargins;

            IsServiceReady = true;
        }

        /// <summary>
        /// Hides the view and the error UI and waits 0.2 s of real time, unaffected by time scale.
        /// It then applies the wrapper's custom margins and starts loading the URL if one was
        /// given.
        /// </summary>
        public IEnumerator WebInitialise(string initialUrl = "")
        {
            Debug.Log("entered web initialize");
            webViewObjectWrapper.EnableErrorUI(false);
            RequestVisibilityChange(false);
            webViewObjectWrapper.EnableErrorUI(false);

            yield return new WaitForSecondsRealtime(0.2f);

            Debug.Log("Reached custom Margins");

            webViewObjectWrapper.SetCustomMargins();
            

            if (!string.IsNullOrEmpty(initialUrl))
            {
                LoadUrl(initialUrl);
            }

            Debug.Log("Finished coroutine web load");
        }
        //Init webview object
        public void InitializeWebObject()
        {
            // Replaces any previous web view with a new one on a fresh GameObject.
            if (webViewObject != null)
            {
                GameObject.Destroy(webViewObject);
            }
            webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

            webViewObject.Init(
                cb: (msg) =>
                {
                    Debug.Log(string.Format("CallFromJS[{0}]", msg));
                },
                err: (msg) =>
                {
                    Debug.LogWarning(string.Format("CallOnError[{0}]", msg));
                },
                httpErr: null,
                ld: (msg) =>
                {
                    // When an http load finishes while the device is offline, the error UI is
                    // shown and the view is hidden. The check needs loadingData, so loads without
                    // a recorded start, such as reCAPTCHA pages, skip it.
                    if (Application.internetReachability == NetworkReachability.NotReachable && loadingData != null && loadingData.URL.StartsWith("http"))
                    {
                        Debug.Log("web msg blocked");

                        webViewObjectWrapper.EnableErrorUI(true);
                        RequestVisibilityChange(false);
                    }
                    Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                    Debug.Log("Loaded " + loadingData?.URL);
                    loadingData = null;

                    // After each load, the page's user agent is sent back through Unity.call and
                    // logged by the cb callback.
                    webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
                },
                enableWKWebView: true,
                started: (msg) =>
                {
                    Debug.Log(string.Format("CallOnStarted[{0}]", msg));

                    // Starts of reCAPTCHA URLs are not recorded, so loadingData keeps the page
                    // that embedded them.
                    if (!msg.ToLower().Contains("www.google.com/recaptcha"))
                    {
                        loadingData = new WebdataService.LoadingData
                        {
                            URL = msg,
                            StartedLoadingTimestamp = System.DateTime.Now
                        };
                    }

                    // Each navigation start asks to show the view, which succeeds only while
                    // IsBrowserOpen is true.
                    RequestVisibilityChange(true);
                    UpdateFowardsBackwardsButton?.Invoke(webViewObject.CanGoBack(), webViewObject.CanGoForward());
                });
        }

        //Restart the webview object, so to change static values for it
        public void OnRequestRestartEvent(string initialUrl, GameObject errorUI, RectTransform areaHTML, Camera UICamera)
        {
           
            // The wrapper gets the new error object, HTML area and camera before WebInitialise
            // uses them to set margins.
            webViewObjectWrapper.SetNewUISet(errorUI, areaHTML, UICamera);

            coroutineService.StartCoroutine(WebInitialise(initialUrl), this);

            Debug.Log("loaded link");
        }

        public void OnRequestSetMargins(int v1, int v2, int v3, int v4)
        {
            Debug.Log("NEW MARGIN REQUEST");
            webViewObject.SetMargins(v1, v2, v3, v4);
        }

        public void UpdateCustomMargins()
        {
            webViewObjectWrapper.SetCustomMargins();
        }

        //Change Browser Visibility according to webviewObject
        public void RequestVisibilityChange(bool newState)
        {
            Debug.Log("NEW VISIBILITY REQUEST");
            // Only showing is gated: a request to show is refused while the browser is closed, and
            // requests to hide always go through.
            if (!IsBrowserOpen && newState)
            {
                Debug.LogWarning("visiblility request denied for the browser");
                return;
            }

            webViewObject.SetVisibility(newState);
        }

        public void RequestError(bool toEnable, GameObject errorObj, RectTransform webPageArea, Camera uiCamera)
        {
            webViewObjectWrapper.SetNewUISet(errorObj, webPageArea, uiCamera);
            webViewObjectWrapper.EnableErrorUI(toEnable);
        }

        /// <summary>
        /// Both navigation helpers return false when there is no web view or no history in that
        /// direction.
        /// </summary>
        public bool TryGoBack()
        {
            if (webViewObject != null && webViewObject.CanGoBack())
            {
                webViewObject.GoBack();
                return true;
            }
            return false;
        }

        public bool TryGoForward()
        {
            if (webViewObject != null && webViewObject.CanGoForward())
            {
                webViewObject.GoForward();
                return true;
            }
            return false;
        }

        public void LoadUrl(string targetUrl)
        {
            Debug.Log("Started Load Url");
            coroutineService.StartCoroutine(LoadUrlRoutine(targetUrl), this);
        }

        public void OpenedBrowser()
        {
            IsBrowserOpen = true;
        }

        public void ClosedBrowser()
        {
            // Stops every coroutine started under this service, including pending URL loads and
            // the delayed start. The view is hidden, IsBrowserOpen is cleared, and the page is
            // replaced with about:blank to drop the loaded content.
            coroutineService.StopContext(this);
            RequestVisibilityChange(false);
            IsBrowserOpen = false;

            if (webViewObject != null)
            {
                webViewObject.LoadURL("about:blank");
            }
        }

        #region load urls

        /// <summary>
        /// URLs starting with "http" load directly with spaces encoded as %20, unless the device is
        /// offline, in which case the error UI is shown and the routine ends. Any other value is a
        /// path relative to StreamingAssets: the file is read, copied to the same relative path
        /// under persistentDataPath and opened as a file URL. E.g. "help/index.html" is copied to
        /// persistentDataPath/help/index.html and loaded from there.
        /// </summary>
        IEnumerator LoadUrlRoutine(string targetUrl)
        {
            //load from internet
            
            if (targetUrl.StartsWith("http"))
            {
                // The offline check needs the wrapper; when the wrapper is missing, the load goes
                // ahead.
                if (Application.internetReachability == NetworkReachability.NotReachable && webViewObjectWrapper != null)
                {
                    webViewObjectWrapper.EnableErrorUI(true);
                    yield break;
                }
                
                // Only spaces are escaped; other characters pass unchanged.
                webViewObject.LoadURL(targetUrl.Replace(" ", "%20"));

            }
            else
            {
                if(webViewObject == null)
                {
                    Debug.Log("WebviewObject check for null " + webViewObject);
                    GenerateWebviewInstance();
                }

                var path = targetUrl;
                var src = System.IO.Path.Combine(Application.streamingAssetsPath, path);
                var dst = System.IO.Path.Combine(Application.persistentDataPath, path);
                byte[] result = null;
                // A "://" in the combined path means StreamingAssets is addressed as a URL, as on
                // Android, so the file is fetched with UnityWebRequest instead of File IO.
                if (src.Contains("://"))
                {  // for Android
                  
                    var unityWebRequest = UnityWebRequest.Get(src);
                    yield return unityWebRequest.SendWebRequest();
                    result = unityWebRequest.downloadHandler.data;
                }
                else
                {
                    result = System.IO.File.ReadAllBytes(src);
                }
                // The destination directory is created first so that nested relative paths can be
                // written.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(dst));
                System.IO.File.WriteAllBytes(dst, result);
                var url = "file://" + dst.Replace(" ", "%20");
                Debug.LogWarning("Trying to open " + url);
                webViewObject.LoadURL(url);
            }

            // The view is shown only if the browser is open; the offline branch exits before
            // reaching this line.
            RequestVisibilityChange(true);

        }

        #endregion
    }
}
