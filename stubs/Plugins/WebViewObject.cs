// Stand-in of the mobile web-view plug-in (WebViewObject): no page is drawn or run. The component keeps what it is
// told (the page, margins, visibility, a back/forward history) and, as a web view does, reports each load a frame
// later: the started callback with the URL, then the loaded callback, or the error callback for a missing local file.
// Scripts are not run: EvaluateJS only keeps the script.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> onCall;
    private Action<string> onError;
    private Action<string> onHttpError;
    private Action<string> onLoaded;
    private Action<string> onStarted;

    private readonly List<string> history = new List<string>();
    private int current = -1;
    private readonly Queue<string> pendingLoads = new Queue<string>();
    private readonly List<string> evaluatedScripts = new List<string>();

    public bool Initialized { get; private set; }
    public bool EnableWKWebView { get; private set; }

    /// <summary>The page shown, or being loaded; null before the first load.</summary>
    public string Url => current < 0 ? null : history[current];

    public bool Visibility { get; private set; }

    /// <summary>Left, top, right and bottom margins in pixels.</summary>
    public (int left, int top, int right, int bottom) Margins { get; private set; }

    public IReadOnlyList<string> EvaluatedScripts => evaluatedScripts;

    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> httpErr = null,
        Action<string> ld = null, bool enableWKWebView = false, Action<string> started = null)
    {
        onCall = cb;
        onError = err;
        onHttpError = httpErr;
        onLoaded = ld;
        onStarted = started;
        EnableWKWebView = enableWKWebView;
        Initialized = true;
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
        evaluatedScripts.Add(js);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        Margins = (left, top, right, bottom);
    }

    public void SetVisibility(bool visibility)
    {
        Visibility = visibility;
    }

    private void Update()
    {
        // Loads asked for during this frame are reported from the next one on.
        int count = pendingLoads.Count;
        for (int i = 0; i < count && Initialized; i++)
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
