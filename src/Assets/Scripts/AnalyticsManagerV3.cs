/*
 * Times how long the user keeps each wardrobe choice and reports it through a GoogleAnalyticsV3
 * component, along with social-share events and a screen log for lofts. Fields hold the current
 * model, the finish and the time of the last change, and each new choice reports the previous one
 * with its duration. Pause flushes the current choice before the session stops, and resume
 * restarts the timers. Start also registers a tracker in the hosting web page by injected script.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnalyticsManagerV3 : Singleton<AnalyticsManagerV3>
{
    [SerializeField]
    protected GoogleAnalyticsV3 m_AnalyticsV3;

    protected ProductInfo.ProductFamily m_CurModel;
    protected string m_CurFinish;
    
    /// <summary>
    /// Time.time of the last wardrobe change; -1 means nothing is being timed, and any value not
    /// above 0 suppresses the report.
    /// </summary>
    protected float m_WardrobeChangedTime = -1f;
	
    protected float m_LoftsActiveStartTime = -1f;
	
    private void Start()
    {
        // Creates a tracker in the hosting page with the component's other tracking code, then
        // sends a page view through it. Creation has to come first.
        Application.ExternalEval(string.Format("ga('create', '{0}', 'auto');", m_AnalyticsV3.otherTrackingCode));
        Application.ExternalEval(string.Format("ga('send', 'pageview');"));
    }
    
    private void Update()
    {
    }
    
    private void OnApplicationPause(bool pause)
    {
        Debug.Log("Pause Status: " + pause);
        if (!Application.isWebPlayer)
        {
            if (pause)
            {
                if (!string.IsNullOrEmpty(m_CurFinish))
                {
                    // Re-selecting the current model and finish reports the time so far and
                    // restarts the timer, so the interval up to the pause is sent before the
                    // session stops.
                    LogWardrobeStart(m_CurModel, m_CurFinish);
                }
                m_AnalyticsV3.StopSession();
                LogLoftDeactive();
            }
            else
            {
                // Clearing the timestamp first means the next call only restarts timing, so time
                // spent paused is never reported.
                m_WardrobeChangedTime = -1f;
                if (!string.IsNullOrEmpty(m_CurFinish))
                {
                    LogWardrobeStart(m_CurModel, m_CurFinish);
                }
                if (ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Loft).Length > 0)
                {
                    LogLoftActive();
                }
                m_AnalyticsV3.StartSession();
            }
        }
    }

    public void LogSocialShare(string medium, string status)
    {
        m_AnalyticsV3.LogScreen("Interaction");
        m_AnalyticsV3.LogEvent("SocialShare", medium, status, 5);
    }
    
    public void LogSocialShareSuccess(string medium)
    {
        m_AnalyticsV3.LogScreen("Interaction");
        m_AnalyticsV3.LogEvent("SocialShare", medium, "success", 5);
    }
    
    public void LogWardrobeStart(ProductInfo.ProductFamily model, string finish)
    {
        if (m_WardrobeChangedTime > 0f)
        {
            m_AnalyticsV3.LogScreen("Interaction");
            // Reports the previous choice held in the fields, not the arguments. The value is
            // whole seconds since the last change: a change at 10.0 and a call at 13.6 give 4.
            m_AnalyticsV3.LogEvent("WardrobeChosen", m_CurModel.ToString(), m_CurFinish, Mathf.RoundToInt(Time.time - m_WardrobeChangedTime));
            LogLoftDeactive();
            if (ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.Loft).Length > 0)
            {
                LogLoftActive();
            }
        }
        m_WardrobeChangedTime = Time.time;
        m_CurModel = model;
        m_CurFinish = finish;
	}
	
    public void LogLoftActive()
    {
        m_LoftsActiveStartTime = Time.time;
    }

    public void LogLoftDeactive()
    {
        if (m_LoftsActiveStartTime > 0)
        {
            m_AnalyticsV3.LogScreen("Interaction");
            m_LoftsActiveStartTime = -1f;
        }
    }
}
