using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // What the analytics plug-ins receive.
    public class AnalyticsTests
    {
        // AnalyticsManagerV3 in the Wardrobes scene: the page view at start, the time a wardrobe stayed chosen, the
        // share events as OrderNow and SocialNetworkingScript log them, the end of the lofts' time (a screen view
        // only) and the session around a pause, which closes the chosen wardrobe's time.
        [Fact]
        public void AnalyticsManagerV3SendsWardrobeShareLoftAndSessionHits()
        {
            WardrobesScene.Load();
            var analytics = AnalyticsManagerV3.Instance;
            // This is a private field, read by name. Setting the tracking code before any frame
            // runs is what puts UA-1 in the create call.
            var ga = (GoogleAnalyticsV3)EngineHost.Get(analytics, "m_AnalyticsV3");
            ga.otherTrackingCode = "UA-1";
            EngineHost.RunSeconds(1f);
            Assert.Equal(new[] { "ExternalEval: ga('create', 'UA-1', 'auto');", "ExternalEval: ga('send', 'pageview');" },
                         EngineHost.Logs.Where(l => l.StartsWith("ExternalEval")));

            analytics.LogWardrobeStart(ProductInfo.ProductFamily.Wardrobe, "Daintree~Walnut");
            // These five seconds become the Daintree wardrobe's value, 5, sent when the next
            // LogWardrobeStart closes its time.
            EngineHost.RunSeconds(5f);
            analytics.LogWardrobeStart(ProductInfo.ProductFamily.KidsWardrobe, "kidswardrobes~Tan");
            analytics.LogSocialShare("Submit", "Reach Us");
            analytics.LogSocialShareSuccess("Submit");
            analytics.LogLoftActive();
            // These two seconds give the kids wardrobe's 2, which the pause sends, not
            // LogLoftActive.
            EngineHost.RunSeconds(2f);
            EngineHost.ApplicationPause(true);
            EngineHost.ApplicationPause(false);
            const string screen = "screenview Interaction";
            Assert.Equal(new[]
            {
                screen, "event WardrobeChosen/Wardrobe/Daintree~Walnut/5 @Interaction",
                screen, "event SocialShare/Submit/Reach Us/5 @Interaction",
                screen, "event SocialShare/Submit/success/5 @Interaction",
                screen, "event WardrobeChosen/KidsWardrobe/kidswardrobes~Tan/2 @Interaction", screen,
                "session end", "session start",
            }, ga.Hits.Select(h => h.ToString()));
            Assert.Empty(EngineHost.Exceptions);
        }

        // AnalyticsManager in the Wardrobes scene: its sessions go to the device's Google Universal Analytics hooks
        // (the "__Internal" stand-in): one at start, ended and started again around a pause.
        [Fact]
        public void AnalyticsManagerSessionsReachTheDevice()
        {
            WardrobesScene.Load();
            int before = Device.AnalyticsCalls().Length;          // a scene loaded before ends its session in Load
            EngineHost.Frame();
            EngineHost.ApplicationPause(true);
            EngineHost.ApplicationPause(false);

            Assert.Equal(new[] { "startSession", "endSession", "startSession" },
                         Device.AnalyticsCalls().Skip(before).Where(c => !c.StartsWith("initGUA")));
            Assert.Contains("initGUA ", Device.AnalyticsCalls());
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
