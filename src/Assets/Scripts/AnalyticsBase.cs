// Base of the analytics wrappers (AnalyticsImpliOSGUA): one per analytics SDK, made with the tracking id.
// The base does nothing; a wrapper overrides what its SDK offers.
public class AnalyticsBase
{
    public AnalyticsBase(string trackingId)
    {
    }

    public virtual void LogScreen(string screenName) { }
    public virtual void StartScreen(string screenName) { }
    public virtual void LogEvent(string category, string action, string label, long val) { }
    public virtual void LogTimedEvent(string category, string name, string label, float time) { }
    public virtual void LogSocial(string socialNetwork, string socialAction, string socialTarget) { }
    public virtual void StartSession() { }
    public virtual void EndSession() { }
    public virtual void LogCampaign(string campaignUrl) { }
}
