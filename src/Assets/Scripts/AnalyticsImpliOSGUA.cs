/*
 * Routes the calls of the shared AnalyticsBase interface to native functions linked into the iOS
 * player, one extern per operation. The constructor passes the tracking id to the native
 * initialiser, so the native tracker exists before any logging method on the object runs. Each
 * override forwards its arguments unchanged, except the timed-event call. No state is kept on the
 * managed side; sessions, screens and events are tracked natively.
 */
using System.Runtime.InteropServices;

//*** This Analytics wrapper implementation is for the iOS implementation of Google Universal Analytics SDK to an actual iPhone device.
public class AnalyticsImpliOSGUA: AnalyticsBase 
{
    //hooks to GUA SDK
    [DllImport ("__Internal")] private static extern void _initGUA(string trackerId);	
    /// <summary>
    /// The "__Internal" library name binds these externs to symbols statically linked into the app
    /// binary, so they only resolve in an iOS build that contains the native plugin.
    /// </summary>
    [DllImport ("__Internal")] private static extern void _logScreen(string screenName);       
    [DllImport ("__Internal")] private static extern void _startScreen(string screenName);       
    [DllImport ("__Internal")] private static extern void _logEvent(string category, string action, string label);       
    [DllImport ("__Internal")] private static extern void _logEventVal(string category, string action, string label, long val);       
    [DllImport ("__Internal")] private static extern void _logTimedEvent(string category, float time, string name, string label);       
    [DllImport ("__Internal")] private static extern void _logSocial(string socialNetwork, string socialAction, string socialTargetURL);       
    [DllImport ("__Internal")] private static extern void _startSession();       
    [DllImport ("__Internal")] private static extern void _endSession();       
    [DllImport ("__Internal")] private static extern void _logCampaign(string campaignUrl);
    [DllImport ("__Internal")] private static extern string _getBundleVersion();
    
    public AnalyticsImpliOSGUA(string trackingId) : base(trackingId)
    {
        _initGUA(trackingId);
    }
    
    public override void LogScreen(string screenName)
    {
        _logScreen(screenName);
    }
    
    public override void StartScreen(string screenName)
    {
        _startScreen(screenName);
    }
    
    public override void LogEvent(string category, string action, string label, long val)
    {
        _logEventVal(category, action, label, val);
    }
    
    public override void LogTimedEvent(string category, string name, string label, float time)
    {
        // The native function takes the time as its second argument, so the arguments are
        // reordered from the override's signature.
        _logTimedEvent(category, time, name, label);
    }
    
    public override void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        _logSocial(socialNetwork, socialAction, socialTarget);
    }
    
    public override void StartSession()
    {
        _startSession();
    }
    
    public override void EndSession()
    {
        _endSession();
    }
    
    public override void LogCampaign(string campaignUrl)
    {
        _logCampaign(campaignUrl);
    }    
}
