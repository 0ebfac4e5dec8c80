using UnityEngine;

// The app's analytics wrapper, made when first asked for: the iOS Google Universal Analytics one
// on an iPhone, the plain AnalyticsBase (which logs nothing) elsewhere. No tracking id is named
// anywhere in the project, so it is made with an empty one.
public static class Analytics
{
    private static AnalyticsBase _instance;

    public static AnalyticsBase Instance
    {
        get
        {
            if (_instance == null)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    _instance = new AnalyticsImpliOSGUA(string.Empty);
                }
                else
                {
                    _instance = new AnalyticsBase(string.Empty);
                }
            }
            return _instance;
        }
    }
}
