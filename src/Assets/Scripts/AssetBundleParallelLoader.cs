/*
 * Starts each asset bundle download at once in its own coroutine, through the Unity cache keyed by
 * URL and version, and reports progress and completion to the listener passed with the request.
 * Cancellation covers every running download: CancelDownload increments a counter, and each
 * coroutine compares it with the value it captured when it started.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetBundleParallelLoader : Singleton<AssetBundleParallelLoader>
{
    public enum Priority
    {
        Default,
        Immediate,
        High
    }
    
    [SerializeField]
    private bool m_ClearCache;
    
    protected WWW m_CurrentWWW;

    /// <summary>
    /// Each increment abandons every download started before it; later downloads capture the new
    /// value.
    /// </summary>
    protected int m_CancelCount;

	public class LoadAssetInfo
    {
        public string URL;
        public int version;
        public AssetBundleDownloadListener downloadListener;
        public Priority priority;
        public object callbackData;
    }
	
    /// <summary>
    /// The priority is stored but has no effect on order, because each call starts its transfer
    /// immediately.
    /// </summary>
    public void Download(string url, int version, AssetBundleDownloadListener listener, Priority priority = Priority.Default, object callbackData = null)
    {
		LoadAssetInfo loadAssetInfo = new LoadAssetInfo();

        loadAssetInfo.URL = url;
        loadAssetInfo.version = version;
        loadAssetInfo.downloadListener = listener;
        loadAssetInfo.priority = priority;
        loadAssetInfo.callbackData = callbackData;

		float downloadStartTime = Time.time;
		bool cached = Caching.IsVersionCached(loadAssetInfo.URL, loadAssetInfo.version);

		m_CurrentWWW = WWW.LoadFromCacheOrDownload(loadAssetInfo.URL, loadAssetInfo.version);
		Debug.Log(string.Format("Downloading asset from: {0} ver#{1}", loadAssetInfo.URL, loadAssetInfo.version));

        StartCoroutine(DownloadAsset(m_CurrentWWW, loadAssetInfo, cached, downloadStartTime));
    }
    
	private IEnumerator DownloadAsset(WWW www, LoadAssetInfo assetInfo, bool cached, float downloadStartTime)
   {
            // Captured before the first yield, which runs inside StartCoroutine, so it holds the
            // counter as it was when Download was called.
            int cancelCount = m_CancelCount;
            while (!www.isDone)
            {
                if (m_CancelCount != cancelCount)
                {
                    break;
                }
                assetInfo.downloadListener.OnAssetDownloading(www.progress, assetInfo.callbackData);
                yield return new WaitForEndOfFrame();
            }

            // An abandoned download skips the completion callback but still disposes its request.
            if (m_CancelCount == cancelCount)
            {
                StartCoroutine(assetInfo.downloadListener.OnAssetDownloaded(www.assetBundle, assetInfo.callbackData, cached, Time.time - downloadStartTime));
            }
            www.Dispose();
       yield return null;
   }
	
    public void CancelDownload()
     {
		 m_CancelCount++;
     }
	
    private IEnumerator Start()
    {
        if (m_ClearCache)
        {
            Debug.Log("is cache ready? " + Caching.ready);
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
