/* Stand-in for the game: a window titled "World of Warcraft" at the screen's top-left, kept
   above the other windows, with the add-on's three marker pixels on row 0 at x = 0, 4 and 8
   (0, 5 and 10 when started with the argument "classic"). They are black at first; each line
   on standard input sets them, for example "123,145,167 110,120,130 215,0,0". */
#include <X11/Xlib.h>
#include <stdio.h>
#include <string.h>
#include <sys/select.h>

int main(int argc, char **argv)
{
    int step = argc > 1 && strcmp(argv[1], "classic") == 0 ? 5 : 4;
    unsigned long colors[3] = { 0, 0, 0 };
    int r[3], g[3], b[3], i;
    char line[256];
    Display *d = XOpenDisplay(NULL);
    XSetWindowAttributes attributes;
    Window window;
    GC gc;
    if (!d) {
        fprintf(stderr, "gamewindow: no X display\n");
        return 1;
    }
    attributes.override_redirect = True;
    attributes.background_pixel = 0x404040;
    window = XCreateWindow(d, DefaultRootWindow(d), 0, 0, 160, 16, 0, CopyFromParent, InputOutput,
                           CopyFromParent, CWOverrideRedirect | CWBackPixel, &attributes);
    XStoreName(d, window, "World of Warcraft");
    XSelectInput(d, window, ExposureMask | VisibilityChangeMask);
    XMapRaised(d, window);
    gc = XCreateGC(d, window, 0, NULL);
    for (;;) {
        fd_set ready;
        while (XPending(d)) {
            XEvent event;
            XNextEvent(d, &event);
            if (event.type == VisibilityNotify && event.xvisibility.state != VisibilityUnobscured)
                XRaiseWindow(d, window);
        }
        for (i = 0; i < 3; i++) {
            XSetForeground(d, gc, colors[i]);
            XDrawPoint(d, window, gc, i * step, 0);
        }
        XFlush(d);
        FD_ZERO(&ready);
        FD_SET(0, &ready);
        FD_SET(ConnectionNumber(d), &ready);
        select(ConnectionNumber(d) + 1, &ready, NULL, NULL, NULL);
        if (FD_ISSET(0, &ready)) {
            if (!fgets(line, sizeof line, stdin))
                return 0;
            if (sscanf(line, "%d,%d,%d %d,%d,%d %d,%d,%d", &r[0], &g[0], &b[0], &r[1], &g[1], &b[1],
                       &r[2], &g[2], &b[2]) == 9)
                for (i = 0; i < 3; i++)
                    colors[i] = (unsigned long)r[i] << 16 | g[i] << 8 | b[i];
            else
                fprintf(stderr, "gamewindow: want three R,G,B colours\n");
        }
    }
}
