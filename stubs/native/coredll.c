/* Stand-in for coredll.dll, the Windows CE system library, which only exists on the device.
   GDI text metrics: on Mono, Font.ToHfont() hands out the GDI+ font (GpFont *) and Graphics.GetHdc()
   the GDI+ graphics (GpGraphics *), so the font selected into a "DC" is measured through libgdiplus
   (GdipMeasureString with the typographic string format, font family metrics).
   GetDC answers the default display: 0, which EGL takes as EGL_DEFAULT_DISPLAY. */
#include <dlfcn.h>
#include <stdint.h>
#include <stddef.h>
#include <stdlib.h>

typedef struct { float X, Y, Width, Height; } RectF;
typedef int GpStatus;

static GpStatus (*pMeasureString)(void *, const uint16_t *, int, void *, const RectF *, void *, RectF *, int *, int *);
static GpStatus (*pTypographic)(void **);
static GpStatus (*pCloneFormat)(void *, void **);
static GpStatus (*pGetFormatFlags)(void *, int *);
static GpStatus (*pSetFormatFlags)(void *, int);
static GpStatus (*pGetFontHeight)(void *, void *, float *);
static GpStatus (*pGetFamily)(void *, void **);
static GpStatus (*pDeleteFamily)(void *);
static GpStatus (*pGetFontStyle)(void *, int *);
static GpStatus (*pGetEmHeight)(void *, int, uint16_t *);
static GpStatus (*pGetCellAscent)(void *, int, uint16_t *);
static GpStatus (*pGetCellDescent)(void *, int, uint16_t *);
static GpStatus (*pGetLineSpacing)(void *, int, uint16_t *);
static GpStatus (*pCreateBitmap)(int, int, int, int, uint8_t *, void **);
static GpStatus (*pGetImageGraphics)(void *, void **);
static GpStatus (*pGraphicsClear)(void *, uint32_t);
static GpStatus (*pCreateSolidFill)(uint32_t, void **);
static GpStatus (*pDrawString)(void *, const uint16_t *, int, void *, const RectF *, void *, void *);
static GpStatus (*pDeleteGraphics)(void *);
static GpStatus (*pDisposeImage)(void *);
static GpStatus (*pDeleteBrush)(void *);
static void *measureFormat;

#define StringFormatFlagsMeasureTrailingSpaces 0x0800
#define FontStyleBold 1

static int LoadGdiPlus(void)
{
    void *lib;
    int flags = 0;
    if (measureFormat)
        return 1;
    lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (!lib)
        lib = dlopen("libgdiplus.so", RTLD_LAZY);
    if (!lib)
        return 0;
    pMeasureString = dlsym(lib, "GdipMeasureString");
    pTypographic = dlsym(lib, "GdipStringFormatGetGenericTypographic");
    pCloneFormat = dlsym(lib, "GdipCloneStringFormat");
    pGetFormatFlags = dlsym(lib, "GdipGetStringFormatFlags");
    pSetFormatFlags = dlsym(lib, "GdipSetStringFormatFlags");
    pGetFontHeight = dlsym(lib, "GdipGetFontHeight");
    pGetFamily = dlsym(lib, "GdipGetFamily");
    pDeleteFamily = dlsym(lib, "GdipDeleteFontFamily");
    pGetFontStyle = dlsym(lib, "GdipGetFontStyle");
    pGetEmHeight = dlsym(lib, "GdipGetEmHeight");
    pGetCellAscent = dlsym(lib, "GdipGetCellAscent");
    pGetCellDescent = dlsym(lib, "GdipGetCellDescent");
    pGetLineSpacing = dlsym(lib, "GdipGetLineSpacing");
    pCreateBitmap = dlsym(lib, "GdipCreateBitmapFromScan0");
    pGetImageGraphics = dlsym(lib, "GdipGetImageGraphicsContext");
    pGraphicsClear = dlsym(lib, "GdipGraphicsClear");
    pCreateSolidFill = dlsym(lib, "GdipCreateSolidFill");
    pDrawString = dlsym(lib, "GdipDrawString");
    pDeleteGraphics = dlsym(lib, "GdipDeleteGraphics");
    pDisposeImage = dlsym(lib, "GdipDisposeImage");
    pDeleteBrush = dlsym(lib, "GdipDeleteBrush");
    if (!pMeasureString || !pTypographic || !pCloneFormat || !pGetFormatFlags || !pSetFormatFlags
        || !pGetFontHeight || !pGetFamily || !pDeleteFamily || !pGetFontStyle || !pGetEmHeight
        || !pGetCellAscent || !pGetCellDescent || !pGetLineSpacing || !pCreateBitmap || !pGetImageGraphics
        || !pGraphicsClear || !pCreateSolidFill || !pDrawString || !pDeleteGraphics || !pDisposeImage || !pDeleteBrush)
        return 0;
    {
        void *typographic = NULL, *format = NULL;
        if (pTypographic(&typographic) != 0 || pCloneFormat(typographic, &format) != 0)
            return 0;
        pGetFormatFlags(format, &flags);
        pSetFormatFlags(format, flags | StringFormatFlagsMeasureTrailingSpaces);
        measureFormat = format;
    }
    return 1;
}

/* The font selected into each "DC" (a GDI+ graphics). */
#define MaxDCs 16
static struct { void *hdc, *font; } selected[MaxDCs];

static void *SelectedFont(void *hdc)
{
    int i;
    for (i = 0; i < MaxDCs; i++)
        if (selected[i].hdc == hdc)
            return selected[i].font;
    return NULL;
}

void *GetDC(void *hwnd)
{
    return NULL;
}

void *SelectObject(void *hdc, void *obj)
{
    int i, free = -1;
    void *old;
    for (i = 0; i < MaxDCs; i++)
    {
        if (selected[i].hdc == hdc)
        {
            old = selected[i].font;
            selected[i].font = obj;
            return old;
        }
        if (free < 0 && selected[i].hdc == NULL)
            free = i;
    }
    if (free < 0)
        free = (int)(((uintptr_t)hdc >> 4) % MaxDCs);
    selected[free].hdc = hdc;
    selected[free].font = obj;
    return NULL;
}

static int CharWidth(void *hdc, void *font, int c)
{
    uint16_t ch = (uint16_t)c;
    RectF layout = { 0, 0, 0, 0 }, box = { 0, 0, 0, 0 };
    int fitted = 0, lines = 0;
    if (pMeasureString(hdc, &ch, 1, font, &layout, measureFormat, &box, &fitted, &lines) != 0)
        return -1;
    return (int)(box.Width + 0.5f);
}

int GetCharWidth32(void *hdc, unsigned int first, unsigned int last, int *buffer)
{
    void *font = SelectedFont(hdc);
    unsigned int c;
    if (!font || !LoadGdiPlus())
        return 0;
    for (c = first; c <= last; c++)
    {
        int width = CharWidth(hdc, font, (int)c);
        if (width < 0)
            return 0;
        buffer[c - first] = width;
    }
    return 1;
}

static int32_t Ceiling(float value)
{
    int32_t whole = (int32_t)value;
    return (float)whole < value ? whole + 1 : whole;
}

/* The lowest pixel row below the top of the layout box that Graphics.DrawString(char, font, brush, x, y)
   inks, over the characters 32..255 (Mono draws the glyphs lower than the font's cell ascent says). */
#define PixelFormat32bppPARGB 0xE200B /* cairo's own format: drawn straight into the caller's pixels */
static int DrawnBottom(void *font, int height)
{
    int width = height * 3, rows = height * 4, c, x, y, bottom = -1;
    uint8_t *pixels = calloc((size_t)width * rows, 4);
    void *image = NULL, *graphics = NULL, *brush = NULL;
    RectF layout = { 0, 0, 0, 0 };
    if (!pixels || pCreateBitmap(width, rows, width * 4, PixelFormat32bppPARGB, pixels, &image) != 0
        || pGetImageGraphics(image, &graphics) != 0 || pCreateSolidFill(0xFFFFFFFF, &brush) != 0)
        bottom = -2;
    layout.X = (float)height;
    layout.Y = (float)height;
    for (c = 32; c < 256 && bottom > -2; c++)
    {
        uint16_t ch = (uint16_t)c;
        pGraphicsClear(graphics, 0xFF000000);
        pDrawString(graphics, &ch, 1, font, &layout, NULL, brush);
        for (y = rows - 1; y > height + bottom; y--)
            for (x = 0; x < width; x++)
                if (pixels[((size_t)y * width + x) * 4] != 0)
                {
                    bottom = y - height;
                    break;
                }
    }
    if (brush)
        pDeleteBrush(brush);
    if (graphics)
        pDeleteGraphics(graphics);
    if (image)
        pDisposeImage(image);
    free(pixels);
    return bottom;
}

/* The caller's TEXTMETRIC: only its leading LONG fields are written. */
typedef struct
{
    int32_t tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading;
    int32_t tmAveCharWidth, tmMaxCharWidth, tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
} TextMetricLongs;

int GetTextMetrics(void *hdc, TextMetricLongs *tm)
{
    void *font = SelectedFont(hdc), *family = NULL;
    int style = 0, c, maxWidth = 0, bottom;
    uint16_t em = 0, ascent = 0, descent = 0, spacing = 0;
    float height = 0, perUnit;
    if (!font || !LoadGdiPlus())
        return 0;
    if (pGetFontHeight(font, hdc, &height) != 0 || pGetFamily(font, &family) != 0)
        return 0;
    pGetFontStyle(font, &style);
    pGetEmHeight(family, style, &em);
    pGetCellAscent(family, style, &ascent);
    pGetCellDescent(family, style, &descent);
    pGetLineSpacing(family, style, &spacing);
    pDeleteFamily(family);
    if (spacing == 0)
        return 0;

    perUnit = height / spacing;
    /* whole pixels, rounded up as the glyph rasterizer does (glyphs stay inside the cell) */
    tm->tmAscent = Ceiling(ascent * perUnit);
    tm->tmDescent = Ceiling(descent * perUnit);
    tm->tmHeight = tm->tmAscent + tm->tmDescent;
    /* the atlas rows (OGLFont) are tmHeight apart: every drawn glyph stays inside its cell */
    bottom = DrawnBottom(font, tm->tmHeight);
    if (bottom >= tm->tmHeight)
    {
        tm->tmHeight = bottom + 1;
        tm->tmDescent = tm->tmHeight - tm->tmAscent;
    }
    tm->tmInternalLeading = tm->tmHeight - (int32_t)(em * perUnit + 0.5f);
    if (tm->tmInternalLeading < 0)
        tm->tmInternalLeading = 0;
    tm->tmExternalLeading = (int32_t)(height + 0.5f) - tm->tmHeight;
    if (tm->tmExternalLeading < 0)
        tm->tmExternalLeading = 0;
    for (c = 32; c < 256; c++)
    {
        int width = CharWidth(hdc, font, c);
        if (width > maxWidth)
            maxWidth = width;
    }
    tm->tmAveCharWidth = CharWidth(hdc, font, 'x');
    tm->tmMaxCharWidth = maxWidth;
    tm->tmWeight = (style & FontStyleBold) ? 700 : 400;
    tm->tmOverhang = 0;
    tm->tmDigitizedAspectX = 96;
    tm->tmDigitizedAspectY = 96;
    return 1;
}

/* ---- Notifications and power (Windows CE notify.h / pm.h). The device keeps the notifications
   it is given; this stand-in keeps them in a table, answers the calls like a device that accepts
   them, and prints what was scheduled (time, title, text) to stdout, so that a run can be read. */

#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    int16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

typedef struct
{
    uint32_t dwSize;
    uint32_t dwType;
    uint32_t dwEvent;
    uint16_t *lpszApplication;
    uint16_t *lpszArguments;
    SYSTEMTIME stStartTime;
    SYSTEMTIME stEndTime;
} CE_NOTIFICATION_TRIGGER;

typedef struct
{
    uint32_t ActionFlags;
    uint16_t *pwszDialogTitle;
    uint16_t *pwszDialogText;
    uint16_t *pwszSound;
    uint32_t nMaxSound;
    uint32_t dwReserved;
} CE_USER_NOTIFICATION;

typedef struct
{
    void *hNotification;
    uint32_t dwStatus;
    CE_NOTIFICATION_TRIGGER *pcent;
    CE_USER_NOTIFICATION *pceun;
} CE_NOTIFICATION_INFO_HEADER;

typedef struct
{
    int handle;
    CE_NOTIFICATION_TRIGGER trigger;
    CE_USER_NOTIFICATION dialog;
    int hasDialog;
} Notification;

static Notification *notifications;
static int notificationCount;
static int lastHandle;

static size_t wlen(const uint16_t *s)
{
    size_t n = 0;
    while (s != NULL && s[n] != 0)
    {
        n++;
    }
    return n;
}

static uint16_t *wdup(const uint16_t *s)
{
    if (s == NULL)
    {
        return NULL;
    }
    size_t size = (wlen(s) + 1) * sizeof(uint16_t);
    uint16_t *copy = malloc(size);
    memcpy(copy, s, size);
    return copy;
}

/* Prints a UTF-16 string as UTF-8. */
static void wprint(const uint16_t *s)
{
    for (size_t i = 0; s != NULL && s[i] != 0; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        }
        if (c < 0x80)
        {
            putchar(c);
        }
        else if (c < 0x800)
        {
            putchar(0xC0 | (c >> 6));
            putchar(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            putchar(0xE0 | (c >> 12));
            putchar(0x80 | ((c >> 6) & 0x3F));
            putchar(0x80 | (c & 0x3F));
        }
        else
        {
            putchar(0xF0 | (c >> 18));
            putchar(0x80 | ((c >> 12) & 0x3F));
            putchar(0x80 | ((c >> 6) & 0x3F));
            putchar(0x80 | (c & 0x3F));
        }
    }
}

static void tprint(const SYSTEMTIME *t)
{
    printf("%04d-%02d-%02d %02d:%02d:%02d", t->wYear, t->wMonth, t->wDay, t->wHour, t->wMinute, t->wSecond);
}

static Notification *find(int handle)
{
    for (int i = 0; i < notificationCount; i++)
    {
        if (notifications[i].handle == handle)
        {
            return &notifications[i];
        }
    }
    return NULL;
}

static void release(Notification *n)
{
    free(n->trigger.lpszApplication);
    free(n->trigger.lpszArguments);
    free(n->dialog.pwszDialogTitle);
    free(n->dialog.pwszDialogText);
    free(n->dialog.pwszSound);
}

/* Sets (handle 0: adds) a notification; returns its handle. */
int CeSetUserNotificationEx(int handle, const CE_NOTIFICATION_TRIGGER *trigger, const CE_USER_NOTIFICATION *dialog)
{
    if (trigger == NULL)
    {
        return 0;
    }
    Notification *n = handle != 0 ? find(handle) : NULL;
    if (handle != 0 && n == NULL)
    {
        return 0;
    }
    if (n == NULL)
    {
        notifications = realloc(notifications, (notificationCount + 1) * sizeof(Notification));
        n = &notifications[notificationCount++];
        n->handle = ++lastHandle;
    }
    else
    {
        release(n);
    }
    n->trigger = *trigger;
    n->trigger.lpszApplication = wdup(trigger->lpszApplication);
    n->trigger.lpszArguments = wdup(trigger->lpszArguments);
    n->hasDialog = dialog != NULL;
    memset(&n->dialog, 0, sizeof(n->dialog));
    if (dialog != NULL)
    {
        n->dialog = *dialog;
        n->dialog.pwszDialogTitle = wdup(dialog->pwszDialogTitle);
        n->dialog.pwszDialogText = wdup(dialog->pwszDialogText);
        n->dialog.pwszSound = wdup(dialog->pwszSound);
    }
    printf("notification %d: ", n->handle);
    tprint(&n->trigger.stStartTime);
    printf(" | ");
    wprint(n->dialog.pwszDialogTitle);
    printf(" | ");
    wprint(n->dialog.pwszDialogText);
    printf("\n");
    fflush(stdout);
    return n->handle;
}

int CeClearUserNotification(int handle)
{
    Notification *n = find(handle);
    if (n == NULL)
    {
        return 0;
    }
    printf("notification %d cleared\n", handle);
    fflush(stdout);
    release(n);
    *n = notifications[--notificationCount];
    return 1;
}

int CeGetUserNotificationHandles(void **handles, uint32_t count, uint32_t *needed)
{
    *needed = notificationCount;
    if (handles == NULL || count < (uint32_t)notificationCount)
    {
        return handles == NULL && count == 0;
    }
    for (int i = 0; i < notificationCount; i++)
    {
        handles[i] = (void *)(intptr_t)notifications[i].handle;
    }
    return 1;
}

/* Fills the buffer with a CE_NOTIFICATION_INFO_HEADER, the trigger, the user notification and
   their strings, the pointers pointing into the buffer, as the device does. */
int CeGetUserNotification(void *handle, uint32_t size, uint32_t *needed, unsigned char *buffer)
{
    Notification *n = find((int)(intptr_t)handle);
    if (n == NULL)
    {
        return 0;
    }
    const uint16_t *strings[5] = { n->trigger.lpszApplication, n->trigger.lpszArguments,
        n->dialog.pwszDialogTitle, n->dialog.pwszDialogText, n->dialog.pwszSound };
    size_t total = sizeof(CE_NOTIFICATION_INFO_HEADER) + sizeof(CE_NOTIFICATION_TRIGGER) + sizeof(CE_USER_NOTIFICATION);
    for (int i = 0; i < 5; i++)
    {
        total += strings[i] != NULL ? (wlen(strings[i]) + 1) * sizeof(uint16_t) : 0;
    }
    *needed = (uint32_t)total;
    if (buffer == NULL || size < total)
    {
        return 0;
    }
    CE_NOTIFICATION_INFO_HEADER *header = (CE_NOTIFICATION_INFO_HEADER *)buffer;
    CE_NOTIFICATION_TRIGGER *trigger = (CE_NOTIFICATION_TRIGGER *)(header + 1);
    CE_USER_NOTIFICATION *dialog = (CE_USER_NOTIFICATION *)(trigger + 1);
    uint16_t *next = (uint16_t *)(dialog + 1);
    uint16_t *copies[5];
    for (int i = 0; i < 5; i++)
    {
        copies[i] = NULL;
        if (strings[i] != NULL)
        {
            size_t length = wlen(strings[i]) + 1;
            memcpy(next, strings[i], length * sizeof(uint16_t));
            copies[i] = next;
            next += length;
        }
    }
    header->hNotification = handle;
    header->dwStatus = 0;
    header->pcent = trigger;
    header->pceun = n->hasDialog ? dialog : NULL;
    *trigger = n->trigger;
    trigger->lpszApplication = copies[0];
    trigger->lpszArguments = copies[1];
    *dialog = n->dialog;
    dialog->pwszDialogTitle = copies[2];
    dialog->pwszDialogText = copies[3];
    dialog->pwszSound = copies[4];
    return 1;
}

/* Starts the application at the time (NULL: clears the application's start). The program declares the name
   without a CharSet: the device's .NET Compact Framework passes it as UTF-16, Mono here as UTF-8. */
int CeRunAppAtTime(const char *application, const SYSTEMTIME *time)
{
    printf("run %s", application != NULL ? application : "");
    if (time != NULL)
    {
        printf(" at ");
        tprint(time);
    }
    else
    {
        printf(" cleared");
    }
    printf("\n");
    fflush(stdout);
    return 1;
}

int SetSystemPowerState(const uint16_t *state, uint32_t flags, uint32_t options)
{
    printf("power state");
    if (state != NULL)
    {
        printf(" ");
        wprint(state);
    }
    printf(" flags 0x%x%s options 0x%x%s\n", flags, (flags & 0x10000) != 0 ? " (on)" : "",
        options, (options & 0x1000) != 0 ? " (force)" : "");
    fflush(stdout);
    return 0;
}
