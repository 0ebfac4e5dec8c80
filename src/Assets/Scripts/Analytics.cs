// The app's analytics wrapper, made when first asked for: AnalyticsImpliOSGUA, the Google Universal
// Analytics SDK's hooks on the device. No tracking id is named anywhere in the project, so it is made
// with an empty one.
public static class Analytics
{
    private static AnalyticsBase _instance;

    public static AnalyticsBase Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnalyticsImpliOSGUA(string.Empty);
            }
            return _instance;
        }
    }
}
