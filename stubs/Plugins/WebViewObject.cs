// Stand-in of the mobile web-view plug-in (WebViewObject): no page is drawn or run, so margins, visibility and
// scripts have nothing to act on, and no page calls back or answers with an HTTP error. The component keeps a
// back/forward history and, as a web view does, reports each load a frame later: the started callback with the URL,
// then the loaded callback, or the error callback for a missing local file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> onError;
    private Action<string> onLoaded;
    private Action<string> onStarted;

    private readonly List<string> history = new List<string>();
    private int current = -1;
    private readonly Queue<string> pendingLoads = new Queue<string>();
    private bool initialized;

    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> httpErr = null,
        Action<string> ld = null, bool enableWKWebView = false, Action<string> started = null)
    {
        onError = err;
        onLoaded = ld;
        onStarted = started;
        initialized = true;
    }

    public void LoadURL(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        // A new page drops the pages ahead of the current one.
        if (current + 1 < history.Count)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
        }
        history.Add(url);
        current = history.Count - 1;
        pendingLoads.Enqueue(url);
    }

    public bool CanGoBack() => current > 0;

    public bool CanGoForward() => current >= 0 && current < history.Count - 1;

    public void GoBack()
    {
        if (CanGoBack())
        {
            current--;
            pendingLoads.Enqueue(history[current]);
        }
    }

    public void GoForward()
    {
        if (CanGoForward())
        {
            current++;
            pendingLoads.Enqueue(history[current]);
        }
    }

    public void EvaluateJS(string js)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool visibility)
    {
    }

    private void Update()
    {
        // Loads asked for during this frame are reported from the next one on.
        int count = pendingLoads.Count;
        for (int i = 0; i < count && initialized; i++)
        {
            Report(pendingLoads.Dequeue());
        }
    }

    private void Report(string url)
    {
        onStarted?.Invoke(url);

        if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
        {
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (!File.Exists(path))
            {
                onError?.Invoke(url + ": file not found");
                return;
            }
        }
        onLoaded?.Invoke(url);
    }
}
