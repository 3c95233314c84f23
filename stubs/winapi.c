/* Stand-in for the user32.dll and gdi32.dll calls that Load makes, on X11 and libgdiplus.
   FindWindow finds a top-level window by its title. A memory DC's bitmap is a libgdiplus
   GpBitmap, since Mono's Image.FromHbitmap takes the handle as one and clones it, and BitBlt
   copies the screen's real pixels into it. Mono is pointed here by the Makefile's dllmap. */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { void *bitmap; } DC;

static char screen_dc;
static Display *display;

static Display *open_display(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

/* libgdiplus has to be started before its first bitmap, and System.Drawing may not have done
   that yet. */
static void *gdiplus(const char *name)
{
    static void *lib;
    if (!lib) {
        struct { uint32_t version; void *callback; int no_thread, no_codecs; } input = { 1, NULL, 0, 0 };
        uintptr_t token;
        int (*startup)(uintptr_t *, void *, void *);
        lib = dlopen("libgdiplus.so.0", RTLD_NOW);
        startup = dlsym(lib, "GdiplusStartup");
        startup(&token, &input, NULL);
    }
    return dlsym(lib, name);
}

void *FindWindow(const char *class_name, const char *title)
{
    Display *d = open_display();
    Window root, parent, *children = NULL, found = 0;
    unsigned int count, i;
    char *name;
    if (!d || !XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &count))
        return NULL;
    for (i = 0; i < count && !found; i++) {
        if (XFetchName(d, children[i], &name)) {
            if (strcmp(name, title) == 0)
                found = children[i];
            XFree(name);
        }
    }
    if (children)
        XFree(children);
    return (void *)found;
}

void *GetDC(void *window) { return &screen_dc; }

int ReleaseDC(void *window, void *dc) { return 1; }

void *CreateCompatibleDC(void *dc) { return calloc(1, sizeof(DC)); }

int DeleteDC(DC *dc)
{
    free(dc);
    return 1;
}

void *CreateCompatibleBitmap(void *dc, int width, int height)
{
    int (*create)(int, int, int, int, void *, void **) = gdiplus("GdipCreateBitmapFromScan0");
    void *bitmap = NULL;
    create(width, height, 0, 0x26200A /* PixelFormat32bppARGB */, NULL, &bitmap);
    return bitmap;
}

void *SelectObject(DC *dc, void *bitmap)
{
    void *old = dc->bitmap;
    dc->bitmap = bitmap;
    return old;
}

int DeleteObject(void *bitmap)
{
    int (*dispose)(void *) = gdiplus("GdipDisposeImage");
    return dispose(bitmap) == 0;
}

int BitBlt(DC *dest, int x, int y, int width, int height, void *src, int src_x, int src_y, int rop)
{
    int (*set_pixel)(void *, int, int, uint32_t) = gdiplus("GdipBitmapSetPixel");
    Display *d = open_display();
    XImage *image;
    int i, j;
    if (!d || !dest->bitmap)
        return 0;
    image = XGetImage(d, DefaultRootWindow(d), src_x, src_y, width, height, AllPlanes, ZPixmap);
    if (!image)
        return 0;
    for (j = 0; j < height; j++)
        for (i = 0; i < width; i++)
            set_pixel(dest->bitmap, x + i, y + j, 0xFF000000 | (XGetPixel(image, i, j) & 0xFFFFFF));
    XDestroyImage(image);
    return 1;
}
