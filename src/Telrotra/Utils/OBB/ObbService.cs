/*
 * Loads the Android expansion (OBB) file on start-up through GooglePlayDownloader. Load asks for
 * the main OBB path and, if the file is missing, starts a fetch. It then runs a coroutine under
 * this service's context that polls until the path exists, opens the file once as an asset bundle
 * request, sets IsFinished and calls the caller's callback. ObbWasLoadedRule exposes IsFinished as
 * a node rule.
 */
namespace Telrotra.Utils.OBB
{
    using System.Collections;

    using UnityEngine;
    using UnityEngine.Networking;

    using Telrotra.Utils.Config;
    using Telrotra.Utils.NodeCore;
    using Telrotra.Utils.Services;

    public class ObbWasLoadedRule : NodeCore.Rule
    {
        /// <summary>
        /// Stays null until InjectDependencies runs, so Valid must not be read before injection.
        /// </summary>
        private ObbLoaderService loaderService;

        public override bool Valid => loaderService.IsFinished;

        public void InjectDependencies(ObbLoaderService loaderService)
        {
            this.loaderService = loaderService;
        }
    }

    [Bootstrap(0, Priority = 9999)]
    public class ObbLoaderService : IBootstrapService
    {
        public bool IsFinished { get; private set; }

        private bool alreadyLogged;
        private bool downloadStarted;

        private ICoroutineService service;
        private string playStorePublicKey;

        public ObbLoaderService(ICoroutineService service, ConfigDataAndroid config)
        {
            this.service = service;
            // The key is copied once at construction. Later config changes do not reach the
            // downloader.
            this.playStorePublicKey = config.AndroidPlayStorePublicKey;
        }

        public void Load(System.Action callback)
        {
            StartDownload(service, playStorePublicKey, callback);
        }

        private void StartDownload(ICoroutineService service, string playStorePublicKey, System.Action callback)
        {
            // Initialized on every call, before the platform check, so the key is set even off
            // Android.
            GooglePlayDownloader.Initialize(playStorePublicKey);

            // Off Android, and on Android when the expansion path is empty, the method returns
            // without starting anything, so the callback is never invoked.
            if (GooglePlayDownloader.RunningOnAndroid())
            {
                string expPath = GooglePlayDownloader.GetExpansionFilePath();

                if (string.IsNullOrEmpty(expPath))
                {
                    return;
                }

                string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

                // Only the first call can take this branch. When the main OBB path is already
                // known, it starts LoadLevel with this object as the coroutine context.
                if (!alreadyLogged)
                {
                    alreadyLogged = true;
                    if (mainPath != null)
                    {
                        service.StartCoroutine(LoadLevel(service, callback), this);
                    }
                }

                // Missing main file: request the download, then start LoadLevel, which waits for
                // the file to appear.
                if (string.IsNullOrEmpty(mainPath))
                {
                    GooglePlayDownloader.FetchOBB();
                    service.StartCoroutine(LoadLevel(service, callback), this);
                    return;
                }
            }
        }

        protected IEnumerator LoadLevel(ICoroutineService service, System.Action callback)
        {
            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            // Polls every half second with no upper limit until the downloader reports a main OBB
            // path.
            if (string.IsNullOrEmpty(mainPath))
            {
                while (string.IsNullOrEmpty(mainPath))
                {
                    yield return new WaitForSeconds(0.5f);
                    mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                }
            }

            // Guarded so the OBB bundle request is sent at most once for this service instance.
            // Later runs skip straight to finishing.
            if (!downloadStarted)
            {
                downloadStarted = true;

                UnityWebRequest www = new UnityWebRequest()
                {
                    uri = new System.Uri("file://" + mainPath),
                    downloadHandler = new DownloadHandlerAssetBundle("file://" + mainPath, System.UInt32.MaxValue)
                };

                yield return www.SendWebRequest();
            }

            // Order matters: the flag is set before the context's coroutines are stopped and
            // before the callback runs. Code that checks IsFinished from the callback therefore
            // sees true.
            IsFinished = true;
            service.StopContext(this);
            callback();
            yield break;
        }
    }
}
