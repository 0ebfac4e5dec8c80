/*
 * Ties the analytics session to the app lifecycle through Analytics.Instance: a session starts
 * with the component, ends on pause, starts again on resume and ends when the component is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    [SerializeField]
    protected string m_CampaignLogURL = "http://campaigns.example/TrackInstallSourcesIOS/ShouldLog.php";
    protected float m_SessionStartTime;

    protected virtual void Start()
    {
        Analytics.Instance.StartSession();
    }

    protected virtual void OnApplicationPause(bool paused)
    {
        Debug.Log("Pause Status: " + paused);
        // Pause handling is skipped in the web player.
        if (!Application.isWebPlayer)
        {
            if (paused)
            {
                Analytics.Instance.EndSession();
            }
            else
            {
                Analytics.Instance.StartSession();
                m_SessionStartTime = Time.time;
            }
        }
    }

    protected virtual void OnDestroy()
    {
        Analytics.Instance.EndSession();
    }
}
