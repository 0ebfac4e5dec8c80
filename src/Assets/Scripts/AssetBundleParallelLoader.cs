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

    protected int m_CancelCount;

	public class LoadAssetInfo
    {
        public string URL;
        public int version;
        public AssetBundleDownloadListener downloadListener;
        public Priority priority;
        public object callbackData;
    }
	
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
    
	private IEnumerator DownloadAsset(WWW m_WWW, LoadAssetInfo m_AssetInfo, bool m_Cached, float m_DownloadStartTime)
   {
            int cancelCount = m_CancelCount;
            while (!m_WWW.isDone)
            {
                if (m_CancelCount != cancelCount)
                {
                    break;
                }
                m_AssetInfo.downloadListener.OnAssetDownloading(m_WWW.progress, m_AssetInfo.callbackData);
                yield return new WaitForEndOfFrame();
            }

            if (m_CancelCount == cancelCount)
            {
                StartCoroutine(m_AssetInfo.downloadListener.OnAssetDownloaded(m_WWW.assetBundle, m_AssetInfo.callbackData, m_Cached, Time.time - m_DownloadStartTime));
            }
            m_WWW.Dispose();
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
