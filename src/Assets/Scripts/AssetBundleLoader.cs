/*
 * Downloads asset bundles one at a time from a priority-ordered queue, through the Unity cache
 * keyed by URL and version. Download adds or moves a request and starts the single worker
 * coroutine if it is not running. The worker always serves the head of the list and reports
 * progress and completion to that request's listener. Placing a request ahead of the running
 * transfer, or cancelling it, sets a shared stop flag. The worker then drops the transfer and
 * starts over from the new head.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetBundleLoader : Singleton<AssetBundleLoader>
{
    /// <summary>
    /// Immediate goes to the front and interrupts the running transfer; High goes ahead of every
    /// Default but behind earlier Immediate and High entries; Default is appended.
    /// </summary>
    public enum Priority
    {
        Default,
        Immediate,
        High
    }
    
    [SerializeField]
    private bool m_ClearCache;
    
    protected List<LoadAssetInfo> m_LoadAssetInfoList = new List<LoadAssetInfo>();
    protected WWW m_CurrentWWW;

    protected bool m_StopDownload;
    protected bool m_Downloading;

    protected class LoadAssetInfo
    {
        public string URL;
        public int version;
        public AssetBundleDownloadListener downloadListener;
        public Priority priority;
        public object callbackData;
    }

    public void Download(string url, int version, AssetBundleDownloadListener listener, Priority priority = Priority.Default, object callbackData = null)
    {
        // A URL and version pair identifies a request, so a repeated call reuses the queued entry
        // instead of adding another.
        LoadAssetInfo loadAssetInfo = m_LoadAssetInfoList.Find(
                obj => obj.URL == url && obj.version == version);

        if (loadAssetInfo == null)
        {
            loadAssetInfo = new LoadAssetInfo();
            loadAssetInfo.URL = url;
            loadAssetInfo.version = version;
        }
        else if (loadAssetInfo.priority != priority)
        {
            // A changed priority needs a new position, so the entry is removed and reinserted
            // below.
            m_LoadAssetInfoList.Remove(loadAssetInfo);
        }
        else
        {
            // Same priority: only the listener and callback data change, and the entry keeps its
            // place.
            loadAssetInfo.downloadListener = listener;
            loadAssetInfo.priority = priority;
            loadAssetInfo.callbackData = callbackData;
            return;
        }

        loadAssetInfo.downloadListener = listener;
        loadAssetInfo.priority = priority;
        loadAssetInfo.callbackData = callbackData;

        if (priority == Priority.Default)
        {
            m_LoadAssetInfoList.Add(loadAssetInfo);
        }
        else if (priority == Priority.Immediate)
        {
            m_LoadAssetInfoList.Insert(0, loadAssetInfo);
            // The interrupted entry stays in the list and is downloaded again when it reaches the
            // head.
            if (m_LoadAssetInfoList.Count > 1)
            {
                m_StopDownload = true;
            }
        }
        else
        {
            // Example: in the queue [Immediate A, Default B] the first Default is at index 1, so
            // the High request lands between A and B.
            int index = m_LoadAssetInfoList.FindIndex(
                obj => obj.priority == Priority.Default);

            if (index == -1)
            {
                m_LoadAssetInfoList.Add(loadAssetInfo);
            }
            else
            {
                m_LoadAssetInfoList.Insert(index, loadAssetInfo);
                if (index == 0)
                {
                    m_StopDownload = true;
                }
            }
        }
        // Only one worker runs; a running worker picks up the new entry when it reaches the head.
        if (!m_Downloading)
        {
            StartCoroutine(DownloadAsset_Coroutine());
        }
    }
    
    public void CancelDownload(string url, int version)
    {
        LoadAssetInfo loadAssetInfo = m_LoadAssetInfoList.Find(
            obj => obj.URL == url && obj.version == version);
        if (loadAssetInfo != null)
        {
            if (loadAssetInfo == m_LoadAssetInfoList[0])
            {
                m_StopDownload = true;
            }
            m_LoadAssetInfoList.Remove(loadAssetInfo);
            Debug.Log(string.Format("Cancelled download of {0} #{1}", url, version));
        }
    }

    private IEnumerator DownloadAsset_Coroutine()
    {
        m_Downloading = true;
        while (m_LoadAssetInfoList.Count > 0)
        {
            LoadAssetInfo loadAssetInfo = m_LoadAssetInfoList[0];
            
            float downloadStartTime = Time.time;
            // Cache state is read before the request starts, so the listener can tell a cache hit
            // from a real download.
            bool cached = Caching.IsVersionCached(loadAssetInfo.URL, loadAssetInfo.version);
            
            m_CurrentWWW = WWW.LoadFromCacheOrDownload(loadAssetInfo.URL, loadAssetInfo.version);
            Debug.Log(string.Format("Downloading asset from: {0} ver#{1}", loadAssetInfo.URL, loadAssetInfo.version));
            while (!m_CurrentWWW.isDone)
            {
                if (m_StopDownload)
                {
                    break;
                }
                loadAssetInfo.downloadListener.OnAssetDownloading(m_CurrentWWW.progress, loadAssetInfo.callbackData);
                yield return new WaitForEndOfFrame();
            }
            
            // The flag is checked after the loop, so a transfer that completed in the same frame
            // as an interruption is still discarded and its entry stays queued.
            if (!m_StopDownload)
            {
                if (!string.IsNullOrEmpty(m_CurrentWWW.error))
                {
                    Debug.Log("Error in downloading: " + m_CurrentWWW.error);
                }
                // The completion callback runs as its own coroutine, so the next download does not
                // wait for the listener. The elapsed time is in seconds of game time.
                StartCoroutine(loadAssetInfo.downloadListener.OnAssetDownloaded(m_CurrentWWW.assetBundle, loadAssetInfo.callbackData, cached, Time.time - downloadStartTime));
                m_LoadAssetInfoList.Remove(loadAssetInfo);
            }
            else
            {
                // Nothing is removed here; the next iteration restarts from whatever now heads the
                // list.
                m_StopDownload = false;
            }
            m_CurrentWWW.Dispose();
        }
        m_Downloading = false;
    }
    
    private IEnumerator Start()
    {
        if (m_ClearCache)
        {
            Debug.Log("is cache ready? " + Caching.ready);
            // The cache is only cleaned once it reports ready, checked once per frame.
            while (!Caching.ready)
            {
                yield return new WaitForEndOfFrame();
            }
            bool cleaned = Caching.CleanCache();
            Debug.Log("Cleaned cache? " + cleaned);
        }
    }

    [ContextMenu("Clear Cache")]
    private void ClearCache()
    {
        bool cleaned = Caching.CleanCache();
        Debug.Log("Cleaned cache? " + cleaned);
    }
}
