/* Stand-in for the user32.dll calls that Mono lacks: GetWindowRect asks the X server, and a
   WH_KEYBOARD_LL hook is fed from a thread that watches the X keyboard. */
#include <X11/XKBlib.h>
#include <X11/keysym.h>
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

#define WH_KEYBOARD_LL 13
#define WM_KEYDOWN 0x100
#define WM_KEYUP 0x101
#define LLKHF_UP 0x80

typedef struct { int32_t Left, Top, Right, Bottom; } RECT;
typedef struct { uint32_t vkCode, scanCode, flags, time; uintptr_t dwExtraInfo; } KBDLLHOOKSTRUCT;
typedef intptr_t (*HOOKPROC)(int nCode, uintptr_t wParam, KBDLLHOOKSTRUCT *lParam);

static HOOKPROC hook_proc;

/* Right and Bottom are exclusive, as in Windows */
int GetWindowRect(Window hWnd, RECT *rect)
{
    Display *display = XOpenDisplay(NULL);
    XWindowAttributes attributes;
    Window child;
    int ok = display && XGetWindowAttributes(display, hWnd, &attributes)
        && XTranslateCoordinates(display, hWnd, attributes.root, 0, 0, &rect->Left, &rect->Top, &child);
    if (ok) {
        rect->Right = rect->Left + attributes.width;
        rect->Bottom = rect->Top + attributes.height;
    }
    if (display)
        XCloseDisplay(display);
    return ok;
}

static uint32_t virtual_key(KeySym sym)
{
    if (sym >= XK_a && sym <= XK_z)
        return 'A' + (sym - XK_a);
    if (sym >= XK_0 && sym <= XK_9)
        return '0' + (sym - XK_0);
    switch (sym) {
    case XK_Shift_L: return 0xA0;
    case XK_Shift_R: return 0xA1;
    case XK_Control_L: return 0xA2;
    case XK_Control_R: return 0xA3;
    case XK_Alt_L: return 0xA4;
    case XK_Alt_R: return 0xA5;
    case XK_KP_Add: return 0x6B;
    case XK_KP_Subtract: return 0x6D;
    }
    return 0;
}

static void *call_hook(void *key)
{
    hook_proc(0, ((KBDLLHOOKSTRUCT *)key)->flags & LLKHF_UP ? WM_KEYUP : WM_KEYDOWN, key);
    return NULL;
}

static void *watch_keyboard(void *opened_display)
{
    Display *display = opened_display;
    char before[32] = { 0 }, now[32];
    pthread_t call;
    for (;;) {
        XQueryKeymap(display, now);
        for (int code = 8; code < 256; code++) {
            int down = now[code / 8] >> (code % 8) & 1;
            KBDLLHOOKSTRUCT key = { 0 };
            if (down == (before[code / 8] >> (code % 8) & 1))
                continue;
            key.vkCode = virtual_key(XkbKeycodeToKeysym(display, code, 0, 0));
            key.flags = down ? 0 : LLKHF_UP;
            /* each call on a thread of its own that then ends: Mono waits at exit for a
               thread that has called into the program and is still running */
            if (key.vkCode && !pthread_create(&call, NULL, call_hook, &key))
                pthread_join(call, NULL);
        }
        memcpy(before, now, sizeof now);
        usleep(10000);
    }
    return NULL;
}

void *SetWindowsHookEx(int idHook, HOOKPROC lpfn, void *hMod, uint32_t dwThreadId)
{
    pthread_t thread;
    Display *display = idHook == WH_KEYBOARD_LL ? XOpenDisplay(NULL) : NULL;
    if (!display)
        return NULL;
    hook_proc = lpfn;
    pthread_create(&thread, NULL, watch_keyboard, display);
    return &hook_proc;
}

intptr_t CallNextHookEx(void *hhk, int nCode, uintptr_t wParam, KBDLLHOOKSTRUCT *lParam)
{
    return 0;
}
