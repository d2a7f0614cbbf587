/*
 * STAND-IN for the parts of Windows that SideTranslate's NativeMethods calls (user32, gdi32,
 * kernel32, winmm), so the program runs under Mono on Linux with an X server. It is not Windows:
 * exactly the entries NativeMethods declares, built by build.sh into libuser32.so, libgdi32.so,
 * libkernel32.so and libwinmm.so (one source, four names).
 *
 * - The low-level mouse hook is fed from the X server's raw button events (XInput2) for the
 *   whole screen, with the pointer position queried at that moment.
 * - keybd_event sends keys through XTest to the focused X window.
 * - DC and layered-window calls succeed without drawing; SendMessage runs the size drag alone.
 * - mciSendString "plays" a WAV file for the length its header gives, and prints a line per file.
 */
#include <X11/Xlib.h>
#include <X11/XKBlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XInput2.h>
#include <X11/extensions/XTest.h>
#include <X11/keysym.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef intptr_t (*HookProc)(int code, uintptr_t wparam, intptr_t lparam);

typedef struct
{
    int32_t x, y;
    uint32_t mouse_data, flags, time;
    uintptr_t extra_info;
} MouseHookStruct;

#define MAX_HOOKS 32
static HookProc hooks[MAX_HOOKS];
static pthread_mutex_t hook_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_t event_thread;
static int event_thread_started;

static void call_hooks(uintptr_t message, int x, int y, int wheel)
{
    HookProc copy[MAX_HOOKS];
    MouseHookStruct info = { x, y, (uint32_t)(uint16_t)(int16_t)wheel << 16, 0, (uint32_t)time(NULL) * 1000u, 0 };
    pthread_mutex_lock(&hook_lock);
    memcpy(copy, hooks, sizeof hooks);
    pthread_mutex_unlock(&hook_lock);
    for (int i = 0; i < MAX_HOOKS; i++)
    {
        if (copy[i])
        {
            copy[i](0, message, (intptr_t)&info);
        }
    }
}

typedef struct
{
    uintptr_t message;
    int x, y, wheel;
} MouseEvent;

static void *call_hooks_thread(void *event)
{
    MouseEvent *e = event;
    call_hooks(e->message, e->x, e->y, e->wheel);
    return NULL;
}

/* Each event's callbacks run on a thread of their own that ends with them. Mono attaches a thread
   to the runtime when it first calls managed code and waits for it when the program ends; a
   short-lived thread leaves nothing behind, as a Windows hook never keeps a program alive. */
static void deliver(uintptr_t message, int x, int y, int wheel)
{
    MouseEvent event = { message, x, y, wheel };
    pthread_t thread;
    if (pthread_create(&thread, NULL, call_hooks_thread, &event) == 0)
    {
        pthread_join(thread, NULL);
    }
}

static void *watch_buttons(void *unused)
{
    (void)unused;
    Display *display = XOpenDisplay(NULL);
    int opcode, event, error, major = 2, minor = 0;
    if (!display || !XQueryExtension(display, "XInputExtension", &opcode, &event, &error)
        || XIQueryVersion(display, &major, &minor) != Success)
    {
        fprintf(stderr, "win32 stand-in: no X display with XInput2; the mouse hook stays silent\n");
        return NULL;
    }

    unsigned char bits[XIMaskLen(XI_LASTEVENT)] = { 0 };
    XIEventMask mask = { XIAllDevices, sizeof bits, bits }; /* masters alone send no raw releases */
    XISetMask(bits, XI_RawButtonPress);
    XISetMask(bits, XI_RawButtonRelease);
    Window root = DefaultRootWindow(display);
    XISelectEvents(display, root, &mask, 1);
    XSync(display, False);

    for (;;)
    {
        XEvent ev;
        XNextEvent(display, &ev);
        if (ev.xcookie.type != GenericEvent || ev.xcookie.extension != opcode || !XGetEventData(display, &ev.xcookie))
        {
            continue;
        }

        /* Each press comes from the slave device and again from its master (which sends no
           releases); the slave's copy, where the device is its own source, is the one taken. */
        XIRawEvent *raw = ev.xcookie.data;
        int press = ev.xcookie.evtype == XI_RawButtonPress;
        int button = raw->deviceid == raw->sourceid ? raw->detail : 0;
        XFreeEventData(display, &ev.xcookie);

        Window r, child;
        int x, y, wx, wy;
        unsigned int buttons;
        XQueryPointer(display, root, &r, &child, &x, &y, &wx, &wy, &buttons);
        switch (button)
        {
            case 1: deliver(press ? 0x0201 : 0x0202, x, y, 0); break;  /* WM_LBUTTONDOWN / UP */
            case 2: if (press) deliver(0x0207, x, y, 0); break;        /* WM_MBUTTONDOWN */
            case 3: if (press) deliver(0x0204, x, y, 0); break;        /* WM_RBUTTONDOWN */
            case 4: if (press) deliver(0x020A, x, y, 120); break;      /* WM_MOUSEWHEEL up */
            case 5: if (press) deliver(0x020A, x, y, -120); break;     /* WM_MOUSEWHEEL down */
        }
    }
}

/* ---- user32: hooks ---- */

void *SetWindowsHookExA(int id, HookProc proc, void *module, uint32_t thread)
{
    (void)module;
    (void)thread;
    if (id != 14 || !proc) /* WH_MOUSE_LL only */
    {
        return NULL;
    }

    pthread_mutex_lock(&hook_lock);
    int slot = -1;
    for (int i = 0; i < MAX_HOOKS && slot < 0; i++)
    {
        if (!hooks[i])
        {
            hooks[i] = proc;
            slot = i;
        }
    }

    if (slot >= 0 && !event_thread_started)
    {
        event_thread_started = pthread_create(&event_thread, NULL, watch_buttons, NULL) == 0;
    }

    pthread_mutex_unlock(&hook_lock);
    return slot < 0 ? NULL : (void *)(intptr_t)(slot + 1);
}

int UnhookWindowsHookEx(void *hook)
{
    intptr_t slot = (intptr_t)hook - 1;
    if (slot < 0 || slot >= MAX_HOOKS)
    {
        return 0;
    }

    pthread_mutex_lock(&hook_lock);
    hooks[slot] = NULL;
    pthread_mutex_unlock(&hook_lock);
    return 1;
}

intptr_t CallNextHookEx(void *hook, int code, uintptr_t wparam, intptr_t lparam)
{
    (void)hook;
    (void)code;
    (void)wparam;
    (void)lparam;
    return 0;
}

/* ---- user32: keys ---- */

void keybd_event(uint8_t vk, uint8_t scan, uint32_t flags, uintptr_t extra)
{
    (void)scan;
    (void)extra;
    static Display *display;
    static pthread_mutex_t key_lock = PTHREAD_MUTEX_INITIALIZER;
    KeySym sym = vk == 0x11 ? XK_Control_L
               : vk == 0x10 ? XK_Shift_L
               : (vk >= 'A' && vk <= 'Z') ? XK_a + (vk - 'A')
               : (vk >= '0' && vk <= '9') ? XK_0 + (vk - '0')
               : NoSymbol;
    if (sym == NoSymbol)
    {
        return;
    }

    pthread_mutex_lock(&key_lock);
    if (!display)
    {
        display = XOpenDisplay(NULL);
    }

    if (display)
    {
        XTestFakeKeyEvent(display, XKeysymToKeycode(display, sym), !(flags & 0x0002), CurrentTime); /* KEYEVENTF_KEYUP */
        XFlush(display);
    }

    pthread_mutex_unlock(&key_lock);
}

/* ---- user32 and gdi32: windows and DCs, which draw nothing here ---- */

void *GetDC(void *window) { (void)window; return (void *)0xDC01; }
int ReleaseDC(void *window, void *dc) { (void)window; (void)dc; return 1; }
void *CreateCompatibleDC(void *dc) { (void)dc; return (void *)0xDC02; }
void *SelectObject(void *dc, void *object) { (void)dc; (void)object; return (void *)0xB001; }
int DeleteObject(void *object) { (void)object; return 1; }
int DeleteDC(void *dc) { (void)dc; return 1; }
int ReleaseCapture(void) { return 1; }

/* WM_NCLBUTTONDOWN with HTBOTTOMRIGHT is Windows' size drag: it returns when button 1 is let go,
   the window's size having followed the pointer. Mono's handle is the client X window; its parent
   is the toplevel, whose resize Mono turns into ResizeBegin, Resize and ResizeEnd. */
intptr_t SendMessageA(void *window, int message, int wparam, int lparam)
{
    (void)lparam;
    static Display *display;
    if (message != 0x00A1 || wparam != 17 || (!display && !(display = XOpenDisplay(NULL))))
    {
        return 0;
    }

    Window root, toplevel, *children, child;
    unsigned int count, buttons;
    if (!XQueryTree(display, (Window)(uintptr_t)window, &root, &toplevel, &children, &count))
    {
        return 0;
    }

    if (children)
    {
        XFree(children);
    }

    XWindowAttributes start;
    XSizeHints hints;
    long supplied;
    int x0, y0, x, y, wx, wy, min_width = 1, min_height = 1;
    XGetWindowAttributes(display, toplevel, &start);
    if (XGetWMNormalHints(display, toplevel, &hints, &supplied) && (hints.flags & PMinSize))
    {
        min_width = hints.min_width;
        min_height = hints.min_height;
    }

    XQueryPointer(display, root, &root, &child, &x0, &y0, &wx, &wy, &buttons);
    int width = start.width, height = start.height;
    while (XQueryPointer(display, root, &root, &child, &x, &y, &wx, &wy, &buttons) && (buttons & Button1Mask))
    {
        int w = start.width + x - x0, h = start.height + y - y0;
        w = w < min_width ? min_width : w;
        h = h < min_height ? min_height : h;
        if (w != width || h != height)
        {
            XResizeWindow(display, toplevel, width = w, height = h);
            XFlush(display);
        }

        struct timespec pause = { 0, 10 * 1000 * 1000 };
        nanosleep(&pause, NULL);
    }

    return 0;
}

int UpdateLayeredWindow(void *window, void *dst_dc, void *dst_point, void *size, void *src_dc,
                        void *src_point, int key, void *blend, int flags)
{
    (void)window; (void)dst_dc; (void)dst_point; (void)size; (void)src_dc;
    (void)src_point; (void)key; (void)blend; (void)flags;
    return 1;
}

/* ---- kernel32 ---- */

void *GetModuleHandleA(const char *name) { (void)name; return (void *)0x400000; }

/* ---- winmm: one open sound at a time, which is what the speech player uses ---- */

static pthread_mutex_t sound_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t sound_changed = PTHREAD_COND_INITIALIZER;
static char sound_alias[128];
static char sound_path[1024];
static long sound_bytes;
static double sound_seconds;
static unsigned sound_generation; /* bumped by stop and close, which end a play early */

/* Length of a RIFF/WAVE file from its fmt and data chunks; -1 when it is not one. */
static double wav_seconds(const char *path, long *bytes)
{
    FILE *file = fopen(path, "rb");
    unsigned char header[12], chunk[8], fmt[16];
    double byte_rate = 0, seconds = -1;
    if (!file)
    {
        return -1;
    }

    fseek(file, 0, SEEK_END);
    *bytes = ftell(file);
    fseek(file, 0, SEEK_SET);
    if (fread(header, 1, 12, file) == 12 && !memcmp(header, "RIFF", 4) && !memcmp(header + 8, "WAVE", 4))
    {
        while (fread(chunk, 1, 8, file) == 8)
        {
            uint32_t size = chunk[4] | chunk[5] << 8 | chunk[6] << 16 | (uint32_t)chunk[7] << 24;
            if (!memcmp(chunk, "fmt ", 4) && size >= 16 && fread(fmt, 1, 16, file) == 16)
            {
                byte_rate = fmt[8] | fmt[9] << 8 | fmt[10] << 16 | (uint32_t)fmt[11] << 24;
                fseek(file, size - 16, SEEK_CUR);
            }
            else if (!memcmp(chunk, "data", 4))
            {
                /* espeak-ng writes a placeholder size when streaming; the rest of the file is the data. */
                long left = *bytes - ftell(file);
                if (size == 0 || size == 0xFFFFFFFF || size > (uint32_t)left)
                {
                    size = (uint32_t)left;
                }

                seconds = byte_rate > 0 ? size / byte_rate : -1;
                break;
            }
            else
            {
                fseek(file, size + (size & 1), SEEK_CUR);
            }
        }
    }

    fclose(file);
    return seconds;
}

static int play(int wait)
{
    pthread_mutex_lock(&sound_lock);
    unsigned generation = sound_generation;
    fprintf(stderr, "winmm stand-in: playing %s (%ld bytes, %.2f s)\n", sound_path, sound_bytes, sound_seconds);
    if (wait)
    {
        struct timespec end;
        clock_gettime(CLOCK_REALTIME, &end);
        long long nanos = end.tv_nsec + (long long)(sound_seconds * 1e9);
        end.tv_sec += nanos / 1000000000LL;
        end.tv_nsec = nanos % 1000000000LL;
        while (generation == sound_generation
               && pthread_cond_timedwait(&sound_changed, &sound_lock, &end) == 0)
        {
        }
    }

    int stopped = generation != sound_generation;
    pthread_mutex_unlock(&sound_lock);
    return stopped ? 277 : 0; /* MCIERR_INTERNAL when cut short */
}

int mciSendStringA(const char *command, char *result, int result_length, void *callback)
{
    (void)callback;
    char verb[16] = "", first[1024] = "", rest[256] = "";
    if (result && result_length > 0)
    {
        result[0] = 0;
    }

    if (sscanf(command, "%15s", verb) != 1)
    {
        return 274; /* MCIERR_UNRECOGNIZED_COMMAND */
    }

    const char *args = command + strlen(verb);
    while (*args == ' ')
    {
        args++;
    }

    if (!strcmp(verb, "open"))
    {
        /* open "path" [type t] alias a */
        const char *alias;
        if (*args == '"' && sscanf(args + 1, "%1023[^\"]", first) != 1)
        {
            return 274;
        }

        if (*args != '"' && sscanf(args, "%1023s", first) != 1)
        {
            return 274;
        }

        alias = strstr(args, " alias ");
        if (!alias || sscanf(alias + 7, "%127s", rest) != 1)
        {
            return 274;
        }

        long bytes = 0;
        double seconds = wav_seconds(first, &bytes);
        if (seconds < 0)
        {
            return 275; /* MCIERR_FILE_NOT_FOUND: nothing this stand-in can play */
        }

        pthread_mutex_lock(&sound_lock);
        snprintf(sound_alias, sizeof sound_alias, "%s", rest);
        snprintf(sound_path, sizeof sound_path, "%s", first);
        sound_bytes = bytes;
        sound_seconds = seconds;
        pthread_mutex_unlock(&sound_lock);
        return 0;
    }

    if (sscanf(args, "%255s", rest) != 1)
    {
        return 274;
    }

    pthread_mutex_lock(&sound_lock);
    int known = sound_alias[0] && !strcmp(rest, sound_alias);
    if (known && (!strcmp(verb, "stop") || !strcmp(verb, "close")))
    {
        sound_generation++;
        pthread_cond_broadcast(&sound_changed);
        if (!strcmp(verb, "close"))
        {
            sound_alias[0] = 0;
        }
    }

    pthread_mutex_unlock(&sound_lock);
    if (!known)
    {
        return 263; /* MCIERR_INVALID_DEVICE_NAME */
    }

    return !strcmp(verb, "play") ? play(strstr(args, " wait") != NULL) : 0;
}
