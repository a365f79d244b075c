/*
 * Keeps rules parsed from a locally stored data packet and refreshes them from a server URL.
 * FetchRulesFromServer queues the caller's callback, and only the first queued caller starts work:
 * a web request right away if the ping server reports a connection, otherwise a ping whose result
 * either starts the request or ends the fetch as failed. On a successful request, the response
 * replaces the packet's rules, the packet is saved and parsed again, and the queued callbacks all
 * receive the result. The two tag filters read the current rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using Telrotra.Utils.Data;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Config
{
	public class RulesService : IService
	{
		public delegate void FetchRulesCompletedHandler(bool success);

		string rulesURL;

		/// <summary>
		/// Callers waiting on the fetch in progress; while this list is not empty a fetch is
		/// running.
		/// </summary>
		List<FetchRulesCompletedHandler> callbacks = new List<FetchRulesCompletedHandler>();

		/// <summary>
		/// Parsed from rulesData at construction and again after each successful fetch.
		/// </summary>
		Rule[] rules;

		DataPacket rulesData;

		LocalDataManager localDataManager;

		ICoroutineService coroutineService;

		IPingServer pingServer;


		public RulesService(string rulesURL, ICoroutineService coroutineService, DataPacket rulesData, LocalDataManager localDataManager, IPingServer pingServer)
		{
			this.rulesURL = rulesURL;

			this.coroutineService = coroutineService;

			this.rulesData = rulesData;

			this.localDataManager = localDataManager;

			this.pingServer = pingServer;

			this.rules = LoadRulesFromData(this.rulesData);
		}

		public void FetchRulesFromServer(FetchRulesCompletedHandler callback)
		{
			this.callbacks.Add(callback);

			// Example: a second call before completion makes Count 2 and returns, and its callback
			// later gets the first fetch's result.
			if (this.callbacks.Count > 1)
			{
				return;
			}
			else
			{
				if (this.pingServer.HasConnection)
				{
					// This object is the coroutine's context key, which PerformRetrieveRules
					// passes to StopContext when the request ends.
					var context = new object();

					this.coroutineService.StartCoroutine(PerformRetrieveRules(this.rulesURL, context), context, this.GetType().Name);
				}
				else
				{
					// Removing before adding keeps the handler attached only once.
					this.pingServer.PingCompletedEvent -= OnPingCompletedEvent;
					this.pingServer.PingCompletedEvent += OnPingCompletedEvent;

					this.pingServer.Ping();
				}
			}
		}

		public Rule[] GetRulesWithAllTags(params string[] tags)
		{
			var rulesList = new List<Rule>();

			// A rule is kept only if it has every given tag; with no tags, every rule is returned.
			foreach(var rule in this.rules)
			{
				var skipRule = false;

				foreach(var tag in tags)
				{
					if (!rule.Tags.Contains(tag))
					{
						skipRule = true;

						break;
					}
				}

				if (!skipRule)
				{
					rulesList.Add(rule);
				}
			}

			return rulesList.ToArray();
		}

		public Rule[] GetRulesWithAnyTags(params string[] tags)
		{
			var rulesList = new List<Rule>();

			foreach(var rule in this.rules)
			{
				foreach(var tag in tags)
				{
					// The break adds each rule once, on its first matching tag; with no tags,
					// nothing is returned.
					if (rule.Tags.Contains(tag))
					{
						rulesList.Add(rule);

						break;
					}
				}
			}

			return rulesList.ToArray();
		}

		void OnPingCompletedEvent(IPingServer instance, bool success, double serverTime)
		{
			// Detached first so that later pings do not start another fetch.
			this.pingServer.PingCompletedEvent -= OnPingCompletedEvent;

			if (success)
			{
				var context = new object();

				this.coroutineService.StartCoroutine(PerformRetrieveRules(this.rulesURL, context), context, this.GetType().Name);
			}
			else
			{
				CompleteFetchRulesFromServer(false);
			}
		}

		void CompleteFetchRulesFromServer(bool success)
		{
			// Copying and clearing before the calls lets a callback call FetchRulesFromServer
			// again and start a new fetch.
			var listenerCopy = new List<FetchRulesCompletedHandler>(this.callbacks);

			this.callbacks.Clear();

			foreach(var callback in listenerCopy)
			{
				callback(success);
			}
		}

		Rule[] LoadRulesFromData(IDataContainer rulesData)
		{
			// A packet without a "rules" key yields an empty array.
			if (!rulesData.ContainsKey("rules"))
			{
				return new Rule[0];
			}

			var rulesList = new List<Rule>();

			foreach(DataContainer rule in rulesData.GetDataContainerArray("rules", new DataContainer[0], false))
			{
				rulesList.Add(new Rule(rule));
			}

			return rulesList.ToArray();
		}

		IEnumerator PerformRetrieveRules(string url, object context)
		{
			var www = new UnityWebRequest();
			www.downloadHandler = new DownloadHandlerBuffer();

			www.url = url;

			www.SetRequestHeader("Content-Type", "application/json");
			www.SetRequestHeader("Accept", "application/json");

			yield return www.SendWebRequest();

			this.coroutineService.StopContext(context);

			// On error the stored packet and rules stay unchanged.
			if (!string.IsNullOrEmpty(www.error))
			{
				CompleteFetchRulesFromServer(false);
			}
			else
			{
				ParseServerRulesData(www.downloadHandler.text);
			}
		}

		void ParseServerRulesData(string json)
		{
			var responsePacket = DataContainerJSONSerializer.Deserialize(json);

			// The response's "data" array replaces the stored "rules" entry.
			this.rulesData.Set("rules", responsePacket.GetDataContainerArray("data", null, false));

			this.localDataManager.Save(this.rulesData);

			this.rules = LoadRulesFromData(this.rulesData);

			CompleteFetchRulesFromServer(true);
		}
	}
}
