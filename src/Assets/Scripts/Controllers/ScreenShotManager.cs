using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Takes a snapshot of the screen at the end of the frame and hands it to the caller.
/// </summary>
public class ScreenShotManager : Singleton<ScreenShotManager>
{
    protected Texture2D m_Snap;

    public void TakeSnap(Action<Texture2D> callback)
    {
        StartCoroutine(TakeSnap_Coroutine(callback));
    }

    private IEnumerator TakeSnap_Coroutine(Action<Texture2D> callback)
    {
        yield return new WaitForEndOfFrame();

        m_Snap = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        m_Snap.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        m_Snap.Apply();
        Debug.Log("Snap taken: " + Screen.width + "x" + Screen.height);
        callback(m_Snap);
    }

    // frees the last snapshot once the caller has made its own copy
    public void Clear()
    {
        if (m_Snap != null)
            Destroy(m_Snap);
        m_Snap = null;
    }
}
