/* Stand-in for the native Monitor plug-in that ScreenInfo calls: it reports a plain configured
   screen and desktop size, from MONITOR_SCREEN_WIDTH, MONITOR_SCREEN_HEIGHT, MONITOR_DESKTOP_WIDTH
   and MONITOR_DESKTOP_HEIGHT, else 1024x768 and 1920x1080. */
#include <stdlib.h>

static int setting(const char *name, int fallback)
{
    const char *value = getenv(name);
    return value != NULL && atoi(value) > 0 ? atoi(value) : fallback;
}

int GetScreenWidth(void) { return setting("MONITOR_SCREEN_WIDTH", 1024); }
int GetScreenHeight(void) { return setting("MONITOR_SCREEN_HEIGHT", 768); }
int GetDesktopWidth(void) { return setting("MONITOR_DESKTOP_WIDTH", 1920); }
int GetDesktopHeight(void) { return setting("MONITOR_DESKTOP_HEIGHT", 1080); }
