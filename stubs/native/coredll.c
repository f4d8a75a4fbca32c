/* Stand-in for coredll.dll, the Windows CE system library, which only exists on the device.
   GDI text metrics: on Mono, Font.ToHfont() hands out the GDI+ font (GpFont *) and Graphics.GetHdc()
   the GDI+ graphics (GpGraphics *), so the font selected into a "DC" is measured through libgdiplus
   (GdipMeasureString with the typographic string format, font family metrics).
   GetDC answers the default display: 0, which EGL takes as EGL_DEFAULT_DISPLAY. */
#include <dlfcn.h>
#include <stdint.h>
#include <stddef.h>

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
    if (!pMeasureString || !pTypographic || !pCloneFormat || !pGetFormatFlags || !pSetFormatFlags
        || !pGetFontHeight || !pGetFamily || !pDeleteFamily || !pGetFontStyle || !pGetEmHeight
        || !pGetCellAscent || !pGetCellDescent || !pGetLineSpacing)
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

/* The caller's TEXTMETRIC: only its leading LONG fields are written. */
typedef struct
{
    int32_t tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading;
    int32_t tmAveCharWidth, tmMaxCharWidth, tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
} TextMetricLongs;

int GetTextMetrics(void *hdc, TextMetricLongs *tm)
{
    void *font = SelectedFont(hdc), *family = NULL;
    int style = 0, c, maxWidth = 0;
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
    tm->tmAscent = (int32_t)(ascent * perUnit + 0.5f);
    tm->tmDescent = (int32_t)(descent * perUnit + 0.5f);
    tm->tmHeight = tm->tmAscent + tm->tmDescent;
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
