// Stand-in of the CI.HttpClient plug-in: the hidden object that hands finished requests back to the main thread.
// Background tasks only queue; the queue is emptied in Update, one callback at a time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CI.HttpClient
{
    internal class ResponseDispatcher : MonoBehaviour
    {
        private static ResponseDispatcher instance;

        private readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>The live dispatcher, made when there is none (first use, or after every object was destroyed).</summary>
        internal static ResponseDispatcher Get()
        {
            if (instance == null)
            {
                var gameObject = new GameObject("CI.HttpClient") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<ResponseDispatcher>();
            }
            return instance;
        }

        /// <summary>Called from any thread.</summary>
        internal void Enqueue(Action callback)
        {
            lock (pending)
            {
                pending.Enqueue(callback);
            }
        }

        private void Update()
        {
            while (true)
            {
                Action callback;
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        return;
                    }
                    callback = pending.Dequeue();
                }

                try
                {
                    callback();
                }
                catch (Exception exception)
                {
                    // As an exception in a message: logged, and the other callbacks still run.
                    Debug.LogException(exception, this);
                }
            }
        }
    }
}
