/* Stand-in for coredll.dll, the Windows CE OS library of the device: window procedures and
 * messages, text measuring, events, sound, IME and platform queries, as the project calls them.
 * Effects that can't happen here are written as one line to $STUBS_LOG (stderr when unset). */
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <errno.h>

typedef int (*WNDPROC)(void *hwnd, unsigned msg, unsigned wParam, int lParam);

void StubLog(const char *fmt, ...)
{
    const char *path = getenv("STUBS_LOG");
    FILE *f = path && *path ? fopen(path, "a") : NULL;
    va_list ap;
    va_start(ap, fmt);
    vfprintf(f ? f : stderr, fmt, ap);
    va_end(ap);
    fputc('\n', f ? f : stderr);
    if (f)
        fclose(f);
}

/* ---- window procedures ---- */
#define MAX_WINDOWS 256
static struct { void *hwnd; WNDPROC proc; } windows[MAX_WINDOWS];
static int window_count;
static pthread_mutex_t window_lock = PTHREAD_MUTEX_INITIALIZER;

static int DefaultWindowProc(void *hwnd, unsigned msg, unsigned wParam, int lParam)
{
    return 0;
}

static int FindWindowSlot(void *hwnd)
{
    for (int i = 0; i < window_count; i++)
        if (windows[i].hwnd == hwnd)
            return i;
    return -1;
}

void *SetWindowLong(void *hwnd, int nIndex, void *proc)
{
    pthread_mutex_lock(&window_lock);
    int i = FindWindowSlot(hwnd);
    void *old = (void *)DefaultWindowProc;
    if (i < 0 && window_count < MAX_WINDOWS) {
        i = window_count++;
        windows[i].hwnd = hwnd;
    } else if (i >= 0) {
        old = (void *)windows[i].proc;
    }
    if (i >= 0)
        windows[i].proc = (WNDPROC)proc;
    pthread_mutex_unlock(&window_lock);
    return old;
}

int CallWindowProc(void *prev, void *hwnd, unsigned msg, unsigned wParam, int lParam)
{
    return prev ? ((WNDPROC)prev)(hwnd, msg, wParam, lParam) : 0;
}

int PostMessage(void *hwnd, unsigned msg, int wParam, int lParam)
{
    pthread_mutex_lock(&window_lock);
    int i = FindWindowSlot(hwnd);
    WNDPROC proc = i >= 0 ? windows[i].proc : NULL;
    pthread_mutex_unlock(&window_lock);
    if (!proc)
        return 0;
    proc(hwnd, msg, (unsigned)wParam, lParam);
    return 1;
}

/* The same name gives the same id in every process: a hash of the name into 0xC000..0xFFFF. */
int RegisterWindowMessage(const char *name)
{
    uint32_t h = 2166136261u;
    for (const unsigned char *p = (const unsigned char *)name; *p; p++)
        h = (h ^ *p) * 16777619u;
    return 0xC000 + (int)(h % 0x4000);
}

/* ---- text and drawing ---- */
#define CELL_WIDTH 8
#define CELL_HEIGHT 16
#define DT_WORDBREAK 0x10
#define DT_CALCRECT 0x400
typedef struct { int left, top, right, bottom; } RECT;

/* Cells of one UTF-8 character: two for the wide (three- and four-byte) ones. */
static int CharCells(const unsigned char *p, int *len)
{
    *len = *p < 0x80 ? 1 : *p < 0xE0 ? 2 : *p < 0xF0 ? 3 : 4;
    return *len >= 3 ? 2 : 1;
}

int DrawText(void *hdc, const char *text, int count, RECT *rc, unsigned format)
{
    int width = (rc->right - rc->left) / CELL_WIDTH, lines = 1, col = 0, widest = 0, len;
    if (width < 1)
        width = 1;
    const unsigned char *p = (const unsigned char *)text;
    while (*p) {
        if (*p == '\n') {
            lines++; col = 0; p++;
            continue;
        }
        int cells = CharCells(p, &len);
        if ((format & DT_WORDBREAK) && col + cells > width && col > 0) {
            lines++; col = 0;
            if (*p == ' ') { p++; continue; }
        }
        col += cells;
        if (col > widest)
            widest = col;
        p += len;
    }
    int height = lines * CELL_HEIGHT;
    if (format & DT_CALCRECT) {
        rc->bottom = rc->top + height;
        if (widest < width || !(format & DT_WORDBREAK))
            rc->right = rc->left + widest * CELL_WIDTH;
    }
    return height;
}

void *SelectObject(void *hdc, void *obj) { return obj; }
int DeleteObject(void *obj) { return 1; }

int MessageBeep(unsigned type)
{
    StubLog("beep %u", type);
    return 1;
}

/* ---- shell readiness and the user check ---- */
int VerifyUser(void *key, const char *text, void *parent, int options, void *extended) { return 1; }
unsigned WaitForAPIReady(unsigned slot, unsigned timeout) { return 0; }

/* ---- events ---- */
typedef struct Event { int manual, signaled, waiters; unsigned pulses; char *name; struct Event *next; } Event;
static pthread_mutex_t event_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t event_changed = PTHREAD_COND_INITIALIZER;
static Event *named_events;

void *CreateEvent(void *attributes, int manual, int initial, const char *name)
{
    pthread_mutex_lock(&event_lock);
    for (Event *e = named_events; name && e; e = e->next)
        if (!strcmp(e->name, name)) {
            pthread_mutex_unlock(&event_lock);
            return e;
        }
    Event *e = calloc(1, sizeof(Event));
    e->manual = manual;
    e->signaled = initial;
    if (name) {
        e->name = strdup(name);
        e->next = named_events;
        named_events = e;
    }
    pthread_mutex_unlock(&event_lock);
    return e;
}

#define EVENT_PULSE 1
#define EVENT_RESET 2
#define EVENT_SET 3
int EventModify(void *handle, int what)
{
    Event *e = handle;
    if (!e)
        return 0;
    pthread_mutex_lock(&event_lock);
    if (what == EVENT_SET)
        e->signaled = 1;
    else if (what == EVENT_RESET)
        e->signaled = 0;
    else if (what == EVENT_PULSE && e->manual)
        e->pulses++;
    else if (what == EVENT_PULSE && e->waiters > 0)
        e->signaled = 1;
    pthread_cond_broadcast(&event_changed);
    pthread_mutex_unlock(&event_lock);
    return 1;
}

#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFF

/* Index of the first signalled event (all of them for waitAll), or -1; takes an auto event. */
static int Signalled(int n, Event **events, unsigned *pulses, int waitAll)
{
    int first = -1, count = 0;
    for (int i = 0; i < n; i++)
        if (events[i]->signaled || events[i]->pulses != pulses[i]) {
            count++;
            if (first < 0)
                first = i;
        }
    if (first < 0 || (waitAll && count < n))
        return -1;
    for (int i = 0; i < n; i++)
        if ((waitAll || i == first) && !events[i]->manual)
            events[i]->signaled = 0;
    return first;
}

int WaitForMultipleObjects(int n, void **handles, int waitAll, int ms)
{
    Event **events = (Event **)handles;
    unsigned pulses[64];
    struct timespec until;
    if (n <= 0 || n > 64)
        return (int)WAIT_FAILED;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += ms / 1000;
    until.tv_nsec += (long)(ms % 1000) * 1000000;
    if (until.tv_nsec >= 1000000000) {
        until.tv_sec++;
        until.tv_nsec -= 1000000000;
    }
    pthread_mutex_lock(&event_lock);
    for (int i = 0; i < n; i++) {
        pulses[i] = events[i]->pulses;
        events[i]->waiters++;
    }
    int index, result = WAIT_TIMEOUT;
    while ((index = Signalled(n, events, pulses, waitAll)) < 0) {
        int err = ms < 0 ? pthread_cond_wait(&event_changed, &event_lock)
                         : pthread_cond_timedwait(&event_changed, &event_lock, &until);
        if (err == ETIMEDOUT)
            break;
    }
    if (index >= 0)
        result = WAIT_OBJECT_0 + index;
    for (int i = 0; i < n; i++)
        events[i]->waiters--;
    pthread_mutex_unlock(&event_lock);
    return result;
}

int WaitForSingleObject(void *handle, int ms)
{
    return WaitForMultipleObjects(1, &handle, 0, ms);
}

/* Events live as long as the process: a named one may be opened again, and a waiter may still
 * hold the handle. */
int CloseHandle(void *handle) { return handle != NULL; }

/* ---- what the common class asks of the OS ---- */
#define SPI_GETPLATFORMTYPE 257
/* A plain CE device, not a Windows Mobile one. */
int SystemParametersInfo(unsigned action, unsigned size, char *buffer, unsigned winIni)
{
    if (action != SPI_GETPLATFORMTYPE || !buffer || size < sizeof "CEDevice")
        return 0;
    strcpy(buffer, "CEDevice");
    return 1;
}

/* This machine has no soft-keyboard button window. */
void *FindWindow(const char *className, const char *windowName) { return NULL; }
int ShowWindow(void *hwnd, int command) { return 0; }
void *ImmAssociateContext(void *hwnd, void *context) { return NULL; }

int PlaySound(const char *sound, void *module, unsigned flags)
{
    StubLog("sound %s", sound ? sound : "(stop)");
    return 1;
}
