/*
 * Keeps the game's JSON configuration texts in a persisted data packet and refreshes them from a
 * server. The constructor first decides whether the texts bundled with the build should replace
 * the saved ones, then optionally starts a sync. A sync runs as a chain of callbacks: ping the
 * server if needed, fetch a timestamp file, and, if that timestamp is newer than the last stored
 * server timestamp, download every configured file in parallel coroutines. Every sync path ends in
 * CompleteSync, which saves the packet, clears the syncing flag and raises
 * ServerSyncCompletedEvent with the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

using Telrotra.Utils.Extensions;
using Telrotra.Utils.Data;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Parsing.JSON;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using System.Linq;

namespace Telrotra.Utils.Config
{
    public class ConfigDataManagerService : IService
    {
        // CALLBACKS
        public delegate void ServerSyncCompletedHandler(bool success);
        public event ServerSyncCompletedHandler ServerSyncCompletedEvent;
        
        /// <summary>
        /// Set by SyncFromServer and cleared only in CompleteSync, so a second call while a sync is
        /// running returns without doing anything.
        /// </summary>
        private bool                isSyncing;

        public bool                 IsSyncing         { get { return isSyncing; }}

        /// <summary>
        /// Holds one entry per file name with its JSON text, plus the bookkeeping keys
        /// binaryConfigBranch, binaryConfigTimestamp and serverConfigTimestamp; it is persisted
        /// through localDataManager.
        /// </summary>
        private readonly DataPacket jsonStrings;
        private IPingServer         pingServer;

        private LocalDataManager    localDataManager;
        private ICoroutineService   coroutineService;
        private JSONConfigSetting[] configuredJSON;
        private string              baseURL;
        private string              branch;

        /// <summary>
        /// Null configuredJSON, localData or coroutineService throws; pingServer and
        /// localDataManager are not checked here and are used later for syncing and saving.
        /// </summary>
        public ConfigDataManagerService(JSONConfigSetting[] configuredJSON, double binaryConfigTimestamp, DataPacket localData, LocalDataManager localDataManager, ICoroutineService coroutineService, IPingServer pingServer, string baseURL, string branch, bool syncWithCMS)
        {
            if (configuredJSON == null)
            {
                throw new ArgumentNullException("[Data] configuredJSON cannot be null.");
            }
            if (localData == null)
            {
                throw new ArgumentNullException("[Data] localData cannot be null.");
            }
            if (coroutineService == null)
            {
                throw new ArgumentNullException("[Data] coroutineService cannot be null.");
            }

            this.coroutineService = coroutineService;
            this.configuredJSON = configuredJSON;
            jsonStrings = localData;
            this.pingServer = pingServer;
            this.localDataManager = localDataManager;

            var parsedData = jsonStrings.GetStringArray("data");

            //now we're going to compare the local timestamp of what we've got saved and wether or not the time that we're comparing
            //from compile time to our current build is newwer- thier by lets load from binary and update the local data, cause our
            //local data is old.
            var currBinaryConfigBranch = jsonStrings.GetString("binaryConfigBranch");
            // A packet that has never stored a timestamp reads as -1, so a fresh install with a
            // non-negative build timestamp always takes the bundled data.
            var lastSavedBinaryConifgTimestampLocal = double.Parse(jsonStrings.GetString("binaryConfigTimestamp", "-1"));

            //if we're on a new "branch" which is the term that I will be using for any build state with both code and config files,
            //then I should just use the new build.
            //if we dont ahve a new branch and our time has been updated as supposed to our local time then that's the exact same as
            //saying we've got a new binary to take over operations. Update the local values.
            if (branch != currBinaryConfigBranch ||
                (branch == currBinaryConfigBranch && binaryConfigTimestamp > lastSavedBinaryConifgTimestampLocal))
            {
                // Reached when the build's branch differs from the saved one, or the branch
                // matches and the build's timestamp is newer. For example, saved branch v1 at 1500
                // with a build of v1 at 1600 reloads, while v1 at 1500 again keeps the saved
                // texts. Resetting serverConfigTimestamp to 0 makes any later server timestamp
                // above 0 count as newer, so the next successful sync replaces the bundled files.
                jsonStrings.Set("binaryConfigBranch", branch);
                jsonStrings.Set("binaryConfigTimestamp", binaryConfigTimestamp.ToString());
                jsonStrings.Set("serverConfigTimestamp", 0);
                jsonStrings.Set("data", new string[0]);

                // Writes each bundled text over its file-name key, then saves at once so the reset
                // persists even if no sync follows.
                LoadBinaryData(configuredJSON);
                this.localDataManager.Save(jsonStrings);
            }

            // These are set after the branch check, which uses the branch parameter, and before
            // SyncFromServer, which needs them to build URLs.
            this.baseURL = baseURL;
            this.branch = branch;

            if (syncWithCMS)
            {
                SyncFromServer();
            }
        }

        public Hashtable GetHashtableForFileName(string fileName)
        {
            var jsonString = GetJSONStringForFileName(fileName);
            // A missing file yields an empty string and therefore null; JSON that decodes to
            // something other than an object also gives null through the as cast.
            return string.IsNullOrEmpty(jsonString) ? null : JSON.JsonDecode(jsonString) as Hashtable;
        }

        public string GetJSONStringForFileName(string fileName)
        {
            if(jsonStrings.ContainsKey(fileName))
            {
                return jsonStrings.GetString(fileName);
            }
            else
            {
                LogUtil.Error(LogTags.SYSTEM, this, "Could not find json file for file name: " + fileName);
                // Missing names are logged and return an empty string rather than null.
                return string.Empty;
            }
        }

        /// <summary>
        /// Try to get new files from the server upon failing we use the files that we have
        /// </summary>
        public void SyncFromServer()
        {
            if (isSyncing) {return;}

            isSyncing = true;

            // Without a known connection the service waits for the ping result; removing the
            // handler before adding it keeps it from being attached twice. With a connection the
            // handler runs at once as a success.
            if (!pingServer.HasConnection)
            {
                pingServer.PingCompletedEvent -= OnPingCompletedEvent;
                pingServer.PingCompletedEvent += OnPingCompletedEvent;
                pingServer.Ping();
            }
            else
            {
                OnPingCompletedEvent(pingServer, true, pingServer.ServerTime);
            }
        }

        void OnPingCompletedEvent(IPingServer instance, bool success, double serverTime)
        {
            // Unsubscribes on each completion so a later ping does not rerun this sync.
            instance.PingCompletedEvent -= OnPingCompletedEvent;
            if (success)
            {
                Action<double?> OnGetServerTimestampCompleted = delegate (double? timestamp)
                {
                    if (timestamp.HasValue)
                    {
                        // A server timestamp not above the stored one means the saved texts are
                        // current: stored 1700 and server 1700 ends the sync as a success without
                        // downloads.
                        if (timestamp.Value <= jsonStrings.GetDouble("serverConfigTimestamp", 0))
                        {
                            CompleteSync(true);
                        }
                        else
                        {
                            GetNewJSONFilesFromServer(timestamp.Value);
                        }
                    }
                    else
                    {
                        // No timestamp means the request failed or the body wasn't a number.
                        CompleteSync(false);
                    }
                };

                // The fresh object is the context token the coroutine is started under; the
                // coroutine passes the same token to StopContext when it finishes.
                var go = new object();
                coroutineService.StartCoroutine(
                        GetJSONConfigServerTimeStamp(
                        "timestamp.txt",
                        OnGetServerTimestampCompleted,go), go, GetType().Name);
            }
            else
            {
                CompleteSync(false);
            }
        }

        string CreateURLFromJSONName(string jsonName)
        {
            // No separator is added between baseURL and branch, so baseURL must end with its own;
            // branch v1 and timestamp.txt give baseURL + "v1/timestamp.txt".
            return baseURL + branch + "/" + jsonName;
        }

        IEnumerator GetJSONConfigServerTimeStamp(string fileName, Action<double?> callback, object context)
        {
            string requestString = CreateURLFromJSONName(fileName);

            var www = UnityWebRequest.Get(requestString);
            yield return www.SendWebRequest();

            double result;
            var success = double.TryParse(www.downloadHandler.text, out result);
            // Succeeds only when the request reported no error and the body parsed as a double;
            // otherwise the callback gets null.
            if (string.IsNullOrEmpty(www.error) & success)
            {
                callback(result);
            }
            else
            {
                callback (null);
            }

            coroutineService.StopContext(context);
        }

        void GetNewJSONFilesFromServer(double serverTimeStamp)
        {
            Dictionary<string, string> completedRequestData = new Dictionary<string, string>();

            // With no configured files there is nothing to download, and serverConfigTimestamp is
            // left unchanged.
            if (configuredJSON.Length == 0)
            {
                CompleteSync(true);
                return;
            }
            // Shared by every callback of this sync: the first failed download sets it and ends
            // the sync with failure, and all later callbacks return early so CompleteSync runs
            // once.
            var failed = false;
            foreach (var jsonNameAndURL in configuredJSON)
            {
                var jsonName = jsonNameAndURL.jsonName;
                Action<bool, string> GetJSONCallback = delegate (bool success, string jsonData)
                {
                    if (failed)
                    {
                        return;
                    }

                    if (!success)
                    {
                        failed = true;
                        CompleteSync(false);
                        return;
                    }

                    // Downloads finish in any order and are buffered here; jsonName values must be
                    // distinct, since Dictionary.Add throws on a repeated key.
                    completedRequestData.Add(jsonName, jsonData);

                    // Only when every file has arrived, e.g. the third of three, are the texts
                    // written into the packet, so a failed sync leaves the earlier texts
                    // untouched. serverConfigTimestamp is stored only here, so a failed sync is
                    // retried on the next call.
                    if (completedRequestData.Count == configuredJSON.Length)
                    {
                        foreach (KeyValuePair<string, string> kvp in completedRequestData)
                        {
                            AddJsonString(kvp.Key, kvp.Value);
                        }

                        jsonStrings.Set("serverConfigTimestamp", serverTimeStamp);

                        CompleteSync(true);
                    }
                };

                var go = new object();
                coroutineService.StartCoroutine(
                    DownloadConfigJSON(
                        jsonName,
                        GetJSONCallback,go
                    ),go, GetType().Name
                );
            } 
        }

        IEnumerator DownloadConfigJSON(string jsonName, Action<bool, string> callback, object context)
        {

            string requestString = CreateURLFromJSONName(jsonName);

            var www = UnityWebRequest.Get(requestString);
            yield return www.SendWebRequest();

            // Any request error reports failure with an empty body.
            if (string.IsNullOrEmpty(www.error))
            {
                callback(true, www.downloadHandler.text);
            }
            else
            {
                callback(false, "");
            }

            coroutineService.StopContext(context);
        }

        void CompleteSync(bool success)
        {
            // Saves on failure too, and clears isSyncing before raising the event so a handler may
            // start another sync.
            localDataManager.Save(jsonStrings);
            isSyncing = false;
            DispatchServerSyncCompletedEvent(success);
        }

        void LoadBinaryData(JSONConfigSetting[] configuredJSON)
        {
            foreach (var jsonConfig in configuredJSON)
            {
                // TextAsset.ToString returns the asset's text, so this stores the bundled JSON
                // under its configured name.
                AddJsonString(jsonConfig.jsonName, jsonConfig.textAsset.ToString());
            }
        }

        void ValidateJSON(string name, string json)
        {
            var data = DataContainerJSONSerializer.Deserialize(json);
        }

        void AddJsonString(string fileName, string json)
        {
            jsonStrings.Set(fileName, json);
        }

        void DispatchServerSyncCompletedEvent(bool success)
        {
            if (ServerSyncCompletedEvent != null)
            {
                ServerSyncCompletedEvent(success);
            }
        }
    }
}
