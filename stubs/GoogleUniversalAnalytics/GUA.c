/* Stands in for the iOS side of the Google Universal Analytics SDK: the hooks that AnalyticsImpliOSGUA calls
   through DllImport("__Internal") (on the device, functions linked into the app itself). Each call is kept as one
   line of text, which _guaCalls hands over; nothing is sent. Built by examples/Player/Player.csproj with gcc into
   libGUA.so, which the host registers for "__Internal" (examples/Player/Device.cs). */
#include <stdarg.h>
#include <stdio.h>

static char s_Calls[1 << 16];
static size_t s_Used;

static void Keep(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    int n = vsnprintf(s_Calls + s_Used, sizeof s_Calls - s_Used, format, args);
    va_end(args);
    if (n >= 0 && s_Used + n + 1 < sizeof s_Calls) { s_Used += n; s_Calls[s_Used++] = '\n'; }
    s_Calls[s_Used] = 0;
}

#define S(x) ((x) ? (x) : "")

void _initGUA(const char *trackerId) { Keep("initGUA %s", S(trackerId)); }
void _logScreen(const char *screenName) { Keep("logScreen %s", S(screenName)); }
void _startScreen(const char *screenName) { Keep("startScreen %s", S(screenName)); }
void _logEventVal(const char *category, const char *action, const char *label, long long val) { Keep("logEvent %s/%s/%s/%lld", S(category), S(action), S(label), val); }
void _logTimedEvent(const char *category, float time, const char *name, const char *label) { Keep("logTimedEvent %s/%s/%s/%g", S(category), S(name), S(label), time); }
void _logSocial(const char *network, const char *action, const char *target) { Keep("logSocial %s/%s/%s", S(network), S(action), S(target)); }
void _startSession(void) { Keep("startSession"); }
void _endSession(void) { Keep("endSession"); }
void _logCampaign(const char *campaignUrl) { Keep("logCampaign %s", S(campaignUrl)); }

/* for the host: every call so far, one per line */
const char *_guaCalls(void) { return s_Calls; }
