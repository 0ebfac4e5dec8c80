using System.Collections;
using UnityEngine;

// What AssetBundleLoader and AssetBundleParallelLoader hand a download to: its progress each frame,
// then the bundle, as a coroutine that the loader starts.
public interface AssetBundleDownloadListener
{
    void OnAssetDownloading(float progress, object callbackData);
    IEnumerator OnAssetDownloaded(AssetBundle bundle, object callbackData, bool cached, float downloadTime);
}
