/* Stand-in for BREngine.dll, the maker's native engine (serial check and notification helper),
   which can't be had here. The serial check always refuses: no key, date or setting passes it. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

int CheckSerial(const unsigned char *key, const unsigned char *serial) { return 0; }
int BRInit(const unsigned char *key, const unsigned char *data) { return 0; }

/* The notification helper hands the call on to the device's CeSetUserNotificationEx
   (the coredll stand-in next to this library). */
int CeSetUserNotificationEx(int handle, const void *trigger, const void *dialog)
{
    static int (*next)(int, const void *, const void *);
    if (next == NULL)
    {
        Dl_info info;
        char path[4096];
        dladdr((void *)&CeSetUserNotificationEx, &info);
        snprintf(path, sizeof(path), "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        snprintf(slash != NULL ? slash + 1 : path, sizeof(path) - (slash != NULL ? slash + 1 - path : 0), "libcoredll.so");
        void *coredll = dlopen(path, RTLD_LAZY);
        next = coredll != NULL ? (int (*)(int, const void *, const void *))dlsym(coredll, "CeSetUserNotificationEx") : NULL;
    }
    return next != NULL ? next(handle, trigger, dialog) : 0;
}
