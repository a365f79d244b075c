using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Logging;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Runs coroutines on a hidden host object of its own that survives scene loads, so a
    /// coroutine keeps running when the object that started it is destroyed. Coroutines are
    /// grouped by context, compared by the context object's equality; a context is forgotten once
    /// all its coroutines have ended or it is stopped. Since the host survives scene loads, so does
    /// every context, <see cref="ICrossSceneCoroutineContext"/> ones included. Disposing it (the
    /// service locator does so when it is disposed) stops its coroutines and destroys the host.
    /// </summary>
    public class CoroutineService : ICoroutineService, IDisposable
    {
        /// <summary>
        /// The MonoBehaviour the coroutines run on.
        /// </summary>
        private class CoroutineHost : MonoBehaviour
        {
        }

        private class Context
        {
            public readonly object Key;
            public readonly string Label;
            public readonly List<Entry> Entries = new List<Entry>();

            public Context(object key, string label)
            {
                Key = key;
                Label = label;
            }
        }

        /// <summary>
        /// One started coroutine. Running is true while its own code executes, so stopping it from
        /// inside only ends it once that step returns, rather than stopping the coroutine the host
        /// is in the middle of.
        /// </summary>
        private class Entry
        {
            public readonly Context Context;
            public Coroutine Handle;
            public bool Running;
            public bool Stopped;
            public bool Forgotten;

            public Entry(Context context)
            {
                Context = context;
            }
        }

        private readonly Dictionary<object, Context> contexts = new Dictionary<object, Context>();
        private CoroutineHost host;

        public CoroutineService()
        {
            EnsureHost();
        }

        /// <summary>
        /// Starts the coroutine on the service's host. Without a context it gets one of its own,
        /// which only it uses. contextName labels the context when it is created here.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator coroutine, object context = null, string contextName = "")
        {
            EnsureHost();
            Context group = GetOrAddContext(context ?? new object(), contextName);
            var entry = new Entry(group);
            group.Entries.Add(entry);

            // The first step runs inside StartCoroutine, so the coroutine may already have ended,
            // and been forgotten, when the handle is returned.
            entry.Handle = host.StartCoroutine(Run(coroutine, entry));
            return entry.Handle;
        }

        /// <summary>
        /// Registers the context without a coroutine. It is kept until it is stopped, or until
        /// coroutines started in it have all ended.
        /// </summary>
        public void StartContext(object context)
        {
            GetOrAddContext(context, "");
        }

        public bool HasContext(object context)
        {
            return context != null && host != null && contexts.ContainsKey(context);
        }

        /// <summary>
        /// Stops every coroutine of the context and forgets it. A coroutine of that context that
        /// calls this ends as soon as its current step returns.
        /// </summary>
        public void StopContext(object context)
        {
            if (context == null || !contexts.TryGetValue(context, out Context group)) return;

            contexts.Remove(context);
            foreach (Entry entry in group.Entries.ToArray())
            {
                Stop(entry);
            }
        }

        /// <summary>
        /// Stops one coroutine of the context. A coroutine that already ended, or that belongs to
        /// another context, is left alone.
        /// </summary>
        public void StopCoroutine(object context, Coroutine coroutine)
        {
            if (context == null || coroutine == null || !contexts.TryGetValue(context, out Context group)) return;

            Entry entry = group.Entries.Find(e => e.Handle == coroutine);
            if (entry != null)
            {
                Stop(entry);
            }
        }

        public void Dispose()
        {
            foreach (Context group in new List<Context>(contexts.Values))
            {
                StopContext(group.Key);
            }
            if (host != null)
            {
                DestroyHost(host.gameObject);
            }
            host = null;
        }

        private Context GetOrAddContext(object context, string contextName)
        {
            if (!contexts.TryGetValue(context, out Context group))
            {
                group = new Context(context, string.IsNullOrEmpty(contextName) ? context.ToString() : contextName);
                contexts.Add(context, group);
            }
            return group;
        }

        /// <summary>
        /// Steps the coroutine itself, nested IEnumerators included, and hands every other yielded
        /// value to the host. Stopping the wrapper therefore stops the nested ones too. An exception
        /// ends the coroutine and is logged, as Unity does.
        /// </summary>
        private IEnumerator Run(IEnumerator coroutine, Entry entry)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(coroutine);
            try
            {
                while (stack.Count > 0)
                {
                    IEnumerator current = stack.Peek();
                    bool moved;
                    Exception exception = null;
                    entry.Running = true;
                    try
                    {
                        moved = current.MoveNext();
                    }
                    catch (Exception e)
                    {
                        moved = false;
                        exception = e;
                    }
                    finally
                    {
                        entry.Running = false;
                    }

                    if (exception != null)
                    {
                        LogUtil.Error(LogUtil.SYSTEM, this, "Coroutine in context " + entry.Context.Label + " ended by an exception: " + exception);
                        yield break;
                    }
                    if (entry.Stopped) yield break;

                    if (!moved)
                    {
                        stack.Pop();
                        continue;
                    }

                    if (current.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    yield return current.Current;
                }
            }
            finally
            {
                Forget(entry);
            }
        }

        private void Stop(Entry entry)
        {
            entry.Stopped = true;
            Forget(entry);
            // A coroutine stopped from its own step ends by itself when the step returns.
            if (!entry.Running && entry.Handle != null && host != null)
            {
                host.StopCoroutine(entry.Handle);
            }
        }

        /// <summary>
        /// Removes the coroutine from its context, and the context once it has no coroutine left.
        /// A context that was stopped and started again is a new one and is kept.
        /// </summary>
        private void Forget(Entry entry)
        {
            if (entry.Forgotten) return;
            entry.Forgotten = true;

            Context group = entry.Context;
            group.Entries.Remove(entry);
            if (group.Entries.Count == 0 && contexts.TryGetValue(group.Key, out Context registered) && registered == group)
            {
                contexts.Remove(group.Key);
            }
        }

        /// <summary>
        /// Creates the host, again if it was destroyed: its coroutines went with it, so their
        /// contexts are forgotten.
        /// </summary>
        private void EnsureHost()
        {
            if (host != null) return;

            foreach (Context group in contexts.Values)
            {
                foreach (Entry entry in group.Entries)
                {
                    entry.Stopped = true;
                    entry.Forgotten = true;
                }
            }
            contexts.Clear();

            host = CreateHost<CoroutineHost>(nameof(CoroutineService));
        }

        /// <summary>
        /// A new hidden object, kept across scene loads, carrying a service's host component.
        /// UnityCallbackService makes and destroys its host here too.
        /// </summary>
        internal static T CreateHost<T>(string name) where T : MonoBehaviour
        {
            var hostObject = new GameObject(name);
            hostObject.hideFlags = HideFlags.HideInHierarchy;
            // DontDestroyOnLoad only applies in play mode.
            if (Application.isPlaying) Object.DontDestroyOnLoad(hostObject);
            return hostObject.AddComponent<T>();
        }

        internal static void DestroyHost(GameObject hostObject)
        {
            // Destroy is only allowed in play mode.
            if (Application.isPlaying) Object.Destroy(hostObject);
            else Object.DestroyImmediate(hostObject);
        }
    }
}
