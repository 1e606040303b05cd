/*
 * Stand-in for the Windows CE system libraries coredll.dll and toolhelp.dll, which do not exist
 * off the device. Built by the normal build (gcc) into out/libcoredll.so; VALBERA.exe.config maps
 * both names to it for Mono. It exports only the functions the program imports:
 *  - kernel objects (threads, semaphores, events, files, memory mappings of the page file) on
 *    POSIX threads, semaphores, files and shared memory; a named semaphore, event or mapping
 *    lives in shared memory, so it is shared between processes as on the device;
 *  - storage, memory, module names and the process list from statvfs, sysinfo and /proc;
 *  - the CE shell and window calls: there is no CE task bar, input panel, gesture engine or
 *    window here (Mono draws the forms itself), so a window is never found and the window, caret
 *    and gesture calls change nothing;
 *  - no CE device drivers: a device name ("BKL1:", "UFN1:") is not found, and FindFirstDevice
 *    finds nothing;
 *  - a font file is installed for the program's run through fontconfig, which Mono's drawing
 *    library finds fonts with.
 * Strings come in as UTF-16 (CharSet.Unicode) or UTF-8 (ANSI imports).
 */
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <pthread.h>
#include <semaphore.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/sysinfo.h>
#include <time.h>
#include <unistd.h>

#define WAIT_OBJECT_0 0x00000000u
#define WAIT_TIMEOUT 0x00000102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define CREATE_SUSPENDED 0x00000004u
#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define CREATE_NEW 1
#define CREATE_ALWAYS 2
#define OPEN_EXISTING 3
#define OPEN_ALWAYS 4
#define TRUNCATE_EXISTING 5
#define EVENT_PULSE 1
#define EVENT_RESET 2
#define EVENT_SET 3
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_ALREADY_EXISTS 183
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_NO_MORE_FILES 18
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define MAX_PATH 260

typedef uint16_t wchar16;
typedef uint32_t (*thread_proc)(void *);

enum kind { K_THREAD = 1, K_SEMAPHORE, K_EVENT, K_FILE, K_SNAPSHOT, K_MAPPING };

/* An event's state; in shared memory when the event has a name. */
typedef struct event_state {
    volatile int ready;
    int manual;
    int signaled;
    int waiters;
    unsigned generation;
    pthread_mutex_t lock;
    pthread_cond_t changed;
} event_state;

typedef struct handle {
    int kind;
    /* thread */
    thread_proc proc;
    void *param;
    int finished;
    uint32_t exit_code;
    pthread_mutex_t lock;
    pthread_cond_t changed;
    /* semaphore */
    sem_t own;
    sem_t *sem;
    /* event */
    event_state *event;
    int shared;
    /* file; mapping (its shared memory object and size) */
    int fd;
    size_t size;
    /* process snapshot */
    int *pids;
    int count;
    int next;
} handle;

/* ---- handle table: only handles made here are accepted back ---- */

static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;
static handle **table = NULL;
static int table_count = 0, table_size = 0;

static void set_error(int code) { errno = code; }

static handle *new_handle(int kind)
{
    handle *h = calloc(1, sizeof *h);
    h->kind = kind;
    h->fd = -1;
    pthread_mutex_lock(&table_lock);
    if (table_count == table_size) {
        table_size = table_size ? table_size * 2 : 64;
        table = realloc(table, table_size * sizeof *table);
    }
    table[table_count++] = h;
    pthread_mutex_unlock(&table_lock);
    return h;
}

static handle *find_handle(void *p, int kind)
{
    handle *found = NULL;
    pthread_mutex_lock(&table_lock);
    for (int i = 0; i < table_count; i++)
        if (table[i] == p && (kind == 0 || table[i]->kind == kind)) { found = table[i]; break; }
    pthread_mutex_unlock(&table_lock);
    if (found == NULL) set_error(ERROR_INVALID_HANDLE);
    return found;
}

static void forget_handle(handle *h)
{
    pthread_mutex_lock(&table_lock);
    for (int i = 0; i < table_count; i++)
        if (table[i] == h) { table[i] = table[--table_count]; break; }
    pthread_mutex_unlock(&table_lock);
}

/* ---- strings and paths ---- */

/* UTF-16 to UTF-8; the caller frees the result. */
static char *utf8_of(const wchar16 *s)
{
    size_t n = 0, o = 0;
    char *out;
    if (s == NULL) return NULL;
    while (s[n]) n++;
    out = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = '\0';
    return out;
}

/* UTF-8 to UTF-16 into a buffer of size units, cut to fit; returns the units written. */
static int utf16_into(const char *s, wchar16 *buf, int size)
{
    int o = 0;
    const unsigned char *p = (const unsigned char *)s;
    if (size <= 0) return 0;
    while (*p && o < size - 1) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = ((c & 0x07) << 18) | ((p[0] & 0x3F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0) { c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = ((c & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (o + 2 >= size) break;
            c -= 0x10000;
            buf[o++] = 0xD800 | (c >> 10);
            buf[o++] = 0xDC00 | (c & 0x3FF);
        } else buf[o++] = (wchar16)c;
    }
    buf[o] = 0;
    return o;
}

/* A CE path ("\SD Card\x.txt") as a path here ("/SD Card/x.txt"). */
static char *local_path(const wchar16 *s)
{
    char *p = utf8_of(s);
    for (char *c = p; c && *c; c++) if (*c == '\\') *c = '/';
    return p;
}

/* A device name is a prefix and an index with a colon, as "BKL1:". */
static int is_device_name(const char *p)
{
    size_t n = strlen(p);
    return n >= 2 && n <= 6 && p[n - 1] == ':' && strchr(p, '/') == NULL;
}

/* Name of a named kernel object in the shared-memory name space. */
static char *object_name(const char *prefix, const char *name)
{
    size_t n = strlen(name);
    char *out = malloc(strlen(prefix) + n + 2);
    size_t o = 0;
    out[o++] = '/';
    for (const char *c = prefix; *c; c++) out[o++] = *c;
    for (size_t i = 0; i < n; i++) out[o++] = (name[i] == '/' || name[i] == '\\') ? '_' : name[i];
    out[o] = '\0';
    return out;
}

static void deadline_after(struct timespec *ts, uint32_t ms)
{
    clock_gettime(CLOCK_REALTIME, ts);
    ts->tv_sec += ms / 1000;
    ts->tv_nsec += (long)(ms % 1000) * 1000000L;
    if (ts->tv_nsec >= 1000000000L) { ts->tv_sec++; ts->tv_nsec -= 1000000000L; }
}

/* ---- threads ---- */

static void *thread_main(void *arg)
{
    handle *h = arg;
    uint32_t code = h->proc(h->param);
    pthread_mutex_lock(&h->lock);
    h->exit_code = code;
    h->finished = 1;
    pthread_cond_broadcast(&h->changed);
    pthread_mutex_unlock(&h->lock);
    return NULL;
}

void *CreateThread(void *lpsa, uint32_t cbStack, thread_proc lpStartAddr, void *lpvThreadParam,
                   uint32_t fdwCreate, uint32_t *lpIDThread)
{
    static uint32_t next_id = 1;
    pthread_t thread;
    handle *h;
    if (lpStartAddr == NULL) { set_error(ERROR_INVALID_PARAMETER); return NULL; }
    h = new_handle(K_THREAD);
    h->proc = lpStartAddr;
    h->param = lpvThreadParam;
    pthread_mutex_init(&h->lock, NULL);
    pthread_cond_init(&h->changed, NULL);
    if (lpIDThread) *lpIDThread = __sync_fetch_and_add(&next_id, 1);
    /* Nothing here resumes a suspended thread, so one created suspended never runs. */
    if (!(fdwCreate & CREATE_SUSPENDED)) {
        if (pthread_create(&thread, NULL, thread_main, h) != 0) {
            forget_handle(h);
            free(h);
            set_error(ERROR_INVALID_PARAMETER);
            return NULL;
        }
        pthread_detach(thread);
    }
    return h;
}

/* ---- semaphores ---- */

void *CreateSemaphore(void *lpSemaphoreAttributes, int32_t lInitialCount, int32_t lMaximumCount,
                      const char *lpName)
{
    handle *h;
    if (lMaximumCount <= 0 || lInitialCount < 0 || lInitialCount > lMaximumCount) {
        set_error(ERROR_INVALID_PARAMETER);
        return NULL;
    }
    h = new_handle(K_SEMAPHORE);
    if (lpName != NULL && lpName[0] != '\0') {
        char *name = object_name("ce_sem_", lpName);
        int existed = 0;
        h->sem = sem_open(name, O_CREAT | O_EXCL, 0666, (unsigned)lInitialCount);
        if (h->sem == SEM_FAILED && errno == EEXIST) {
            existed = 1;
            h->sem = sem_open(name, 0);
        }
        free(name);
        if (h->sem == SEM_FAILED) { forget_handle(h); free(h); set_error(ERROR_INVALID_PARAMETER); return NULL; }
        set_error(existed ? ERROR_ALREADY_EXISTS : 0);
        return h;
    }
    sem_init(&h->own, 0, (unsigned)lInitialCount);
    h->sem = &h->own;
    set_error(0);
    return h;
}

/* ---- events ---- */

static void event_init(event_state *e, int manual, int initial, int shared)
{
    pthread_mutexattr_t ma;
    pthread_condattr_t ca;
    pthread_mutexattr_init(&ma);
    pthread_condattr_init(&ca);
    if (shared) {
        pthread_mutexattr_setpshared(&ma, PTHREAD_PROCESS_SHARED);
        pthread_condattr_setpshared(&ca, PTHREAD_PROCESS_SHARED);
    }
    pthread_mutex_init(&e->lock, &ma);
    pthread_cond_init(&e->changed, &ca);
    e->manual = manual;
    e->signaled = initial;
    __sync_synchronize();
    e->ready = 1;
}

/* Maps the named event; creates it when create is set. Returns NULL when it does not exist. */
static event_state *event_map(const char *name, int create, int manual, int initial, int *existed)
{
    char *shm = object_name("ce_evt_", name);
    event_state *e;
    int fd = shm_open(shm, O_RDWR | O_CREAT | O_EXCL, 0666);
    *existed = 0;
    if (fd >= 0) {
        if (ftruncate(fd, sizeof(event_state)) != 0) { close(fd); shm_unlink(shm); free(shm); return NULL; }
        e = mmap(NULL, sizeof(event_state), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
        close(fd);
        free(shm);
        if (e == MAP_FAILED) return NULL;
        event_init(e, manual, initial, 1);
        return e;
    }
    if (errno != EEXIST) { free(shm); return NULL; }
    fd = shm_open(shm, O_RDWR, 0666);
    free(shm);
    if (fd < 0) return NULL;
    e = mmap(NULL, sizeof(event_state), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    close(fd);
    if (e == MAP_FAILED) return NULL;
    while (!e->ready) usleep(1000);
    *existed = 1;
    return e;
}

void *CreateEventW(void *lpEventAttributes, int32_t bManualReset, int32_t bInitialState, const wchar16 *lpName)
{
    handle *h;
    char *name = utf8_of(lpName);
    int existed = 0;
    if (name != NULL && name[0] != '\0') {
        event_state *e = event_map(name, 1, bManualReset != 0, bInitialState != 0, &existed);
        free(name);
        if (e == NULL) { set_error(ERROR_INVALID_PARAMETER); return NULL; }
        h = new_handle(K_EVENT);
        h->event = e;
        h->shared = 1;
        set_error(existed ? ERROR_ALREADY_EXISTS : 0);
        return h;
    }
    free(name);
    h = new_handle(K_EVENT);
    h->event = calloc(1, sizeof(event_state));
    event_init(h->event, bManualReset != 0, bInitialState != 0, 0);
    set_error(0);
    return h;
}

void *OpenEventW(uint32_t dwDesiredAccess, int32_t bInheritHandle, const wchar16 *lpName)
{
    char *name = utf8_of(lpName);
    char *shm;
    int fd, existed;
    event_state *e;
    handle *h;
    if (name == NULL || name[0] == '\0') { free(name); set_error(ERROR_INVALID_PARAMETER); return NULL; }
    shm = object_name("ce_evt_", name);
    fd = shm_open(shm, O_RDWR, 0666);
    free(shm);
    if (fd < 0) { free(name); set_error(ERROR_FILE_NOT_FOUND); return NULL; }
    close(fd);
    e = event_map(name, 0, 0, 0, &existed);
    free(name);
    if (e == NULL) { set_error(ERROR_FILE_NOT_FOUND); return NULL; }
    h = new_handle(K_EVENT);
    h->event = e;
    h->shared = 1;
    set_error(0);
    return h;
}

/* SetEvent, ResetEvent and PulseEvent of Windows CE all come here. */
int32_t EventModify(void *hEvent, int32_t func)
{
    handle *h = find_handle(hEvent, K_EVENT);
    event_state *e;
    if (h == NULL) return 0;
    e = h->event;
    pthread_mutex_lock(&e->lock);
    switch (func) {
    case EVENT_SET:
        e->signaled = 1;
        if (e->manual) pthread_cond_broadcast(&e->changed); else pthread_cond_signal(&e->changed);
        break;
    case EVENT_RESET:
        e->signaled = 0;
        break;
    case EVENT_PULSE:
        /* Releases the waiting threads (one for an auto-reset event) and leaves it reset. */
        if (e->manual) { e->generation++; pthread_cond_broadcast(&e->changed); }
        else if (e->waiters > 0) { e->signaled = 1; pthread_cond_signal(&e->changed); }
        break;
    default:
        pthread_mutex_unlock(&e->lock);
        set_error(ERROR_INVALID_PARAMETER);
        return 0;
    }
    pthread_mutex_unlock(&e->lock);
    return 1;
}

static uint32_t wait_event(event_state *e, uint32_t ms)
{
    struct timespec ts;
    unsigned generation;
    int rc = 0, done;
    deadline_after(&ts, ms);
    pthread_mutex_lock(&e->lock);
    generation = e->generation;
    e->waiters++;
    while (!e->signaled && generation == e->generation && rc == 0)
        rc = (ms == INFINITE) ? pthread_cond_wait(&e->changed, &e->lock)
                              : pthread_cond_timedwait(&e->changed, &e->lock, &ts);
    done = e->signaled || generation != e->generation;
    if (e->signaled && !e->manual) e->signaled = 0;
    e->waiters--;
    pthread_mutex_unlock(&e->lock);
    return done ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
}

/* ---- waiting and closing ---- */

uint32_t WaitForSingleObject(void *hHandle, uint32_t dwMilliseconds)
{
    handle *h = find_handle(hHandle, 0);
    uint32_t ms = dwMilliseconds;
    struct timespec ts;
    int rc = 0;
    if (h == NULL) return WAIT_FAILED;
    switch (h->kind) {
    case K_SEMAPHORE:
        if (ms == INFINITE) {
            while ((rc = sem_wait(h->sem)) != 0 && errno == EINTR) { }
        } else {
            deadline_after(&ts, ms);
            while ((rc = sem_timedwait(h->sem, &ts)) != 0 && errno == EINTR) { }
            if (rc != 0 && errno == ETIMEDOUT) return WAIT_TIMEOUT;
        }
        return rc == 0 ? WAIT_OBJECT_0 : WAIT_FAILED;
    case K_EVENT:
        return wait_event(h->event, ms);
    case K_THREAD:
        deadline_after(&ts, ms);
        pthread_mutex_lock(&h->lock);
        while (!h->finished && rc == 0)
            rc = (ms == INFINITE) ? pthread_cond_wait(&h->changed, &h->lock)
                                  : pthread_cond_timedwait(&h->changed, &h->lock, &ts);
        rc = h->finished;
        pthread_mutex_unlock(&h->lock);
        return rc ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
    default:
        set_error(ERROR_INVALID_HANDLE);
        return WAIT_FAILED;
    }
}

int32_t CloseHandle(void *hObject)
{
    handle *h = find_handle(hObject, 0);
    if (h == NULL) return 0;
    switch (h->kind) {
    case K_THREAD:
        /* A running thread still uses its record, so only the handle is dropped. */
        forget_handle(h);
        return 1;
    case K_SEMAPHORE:
        if (h->sem == &h->own) sem_destroy(&h->own); else sem_close(h->sem);
        break;
    case K_EVENT:
        if (h->shared) munmap(h->event, sizeof(event_state)); else free(h->event);
        break;
    case K_FILE:
    case K_MAPPING:
        close(h->fd);
        break;
    case K_SNAPSHOT:
        free(h->pids);
        break;
    }
    forget_handle(h);
    free(h);
    return 1;
}

/* ---- files and devices ---- */

void *CreateFileW(const wchar16 *lpFileName, uint32_t dwDesiredAccess, uint32_t dwShareMode,
                  int32_t lpSecurityAttributes, int32_t dwCreationDisposition,
                  int32_t dwFlagsAndAttributes, int32_t hTemplateFile)
{
    char *path = local_path(lpFileName);
    int flags, fd;
    handle *h;
    if (path == NULL) { set_error(ERROR_INVALID_PARAMETER); return INVALID_HANDLE_VALUE; }
    if (is_device_name(path)) { free(path); set_error(ERROR_FILE_NOT_FOUND); return INVALID_HANDLE_VALUE; }
    flags = (dwDesiredAccess & GENERIC_WRITE) ? ((dwDesiredAccess & GENERIC_READ) ? O_RDWR : O_WRONLY) : O_RDONLY;
    switch (dwCreationDisposition) {
    case CREATE_NEW: flags |= O_CREAT | O_EXCL; break;
    case CREATE_ALWAYS: flags |= O_CREAT | O_TRUNC; break;
    case OPEN_ALWAYS: flags |= O_CREAT; break;
    case TRUNCATE_EXISTING: flags |= O_TRUNC; break;
    case OPEN_EXISTING: break;
    default: free(path); set_error(ERROR_INVALID_PARAMETER); return INVALID_HANDLE_VALUE;
    }
    fd = open(path, flags, 0666);
    free(path);
    if (fd < 0) {
        set_error(errno == ENOENT ? ERROR_FILE_NOT_FOUND : errno == EEXIST ? ERROR_FILE_EXISTS : ERROR_ACCESS_DENIED);
        return INVALID_HANDLE_VALUE;
    }
    h = new_handle(K_FILE);
    h->fd = fd;
    set_error(0);
    return h;
}

/* Only a device driver answers control codes, and no driver is present. */
int32_t DeviceIoControl(void *hDevice, uint32_t dwIoControlCode, void *lpInBuffer, int32_t nInBufferSize,
                        void *lpOutBuffer, int32_t nOutBufferSize, void *lpBytesReturned, void *lpOverlapped)
{
    if (find_handle(hDevice, 0) == NULL) return 0;
    set_error(ERROR_NOT_SUPPORTED);
    return 0;
}

void *FindFirstDevice(int32_t searchType, const void *searchParam, void *pdi)
{
    set_error(ERROR_NO_MORE_ITEMS);
    return INVALID_HANDLE_VALUE;
}

int32_t GetDiskFreeSpaceExW(const wchar16 *lpDirectoryName, uint64_t *lpFreeBytesAvailable,
                            uint64_t *lpTotalNumberOfBytes, uint64_t *lpTotalNumberOfFreeBytes)
{
    struct statvfs st;
    char *path = lpDirectoryName ? local_path(lpDirectoryName) : strdup("/");
    int rc = statvfs(path[0] ? path : "/", &st);
    free(path);
    if (rc != 0) { set_error(ERROR_PATH_NOT_FOUND); return 0; }
    if (lpFreeBytesAvailable) *lpFreeBytesAvailable = (uint64_t)st.f_bavail * st.f_frsize;
    if (lpTotalNumberOfBytes) *lpTotalNumberOfBytes = (uint64_t)st.f_blocks * st.f_frsize;
    if (lpTotalNumberOfFreeBytes) *lpTotalNumberOfFreeBytes = (uint64_t)st.f_bfree * st.f_frsize;
    return 1;
}

/* ---- memory mappings: the page file only; a view maps the object from its start ---- */

#define FILE_MAP_WRITE 0x0002u

typedef struct view { char *base; size_t length; char *at; struct view *next; } view;
static pthread_mutex_t view_lock = PTHREAD_MUTEX_INITIALIZER;
static view *views = NULL;

void *CreateFileMappingW(void *hFile, void *lpFileMappingAttributes, uint32_t flProtect,
                         uint32_t dwMaximumSizeHigh, uint32_t dwMaximumSizeLow, const wchar16 *lpName)
{
    size_t size = ((uint64_t)dwMaximumSizeHigh << 32) | dwMaximumSizeLow;
    char *name = utf8_of(lpName);
    char *shm;
    int fd, existed = 0, named = name != NULL && name[0] != '\0';
    struct stat st;
    handle *h;
    /* Only the program's shared memory (no file behind it) is asked for. */
    if (hFile != INVALID_HANDLE_VALUE) { free(name); set_error(ERROR_NOT_SUPPORTED); return NULL; }
    if (named) {
        shm = object_name("ce_map_", name);
    } else {
        static unsigned counter = 0;
        shm = malloc(64);
        snprintf(shm, 64, "/ce_map_%d_%u", (int)getpid(), __sync_fetch_and_add(&counter, 1));
    }
    free(name);
    fd = shm_open(shm, O_RDWR | O_CREAT | O_EXCL, 0666);
    if (fd < 0 && errno == EEXIST) { existed = 1; fd = shm_open(shm, O_RDWR, 0666); }
    /* One without a name belongs to its handle alone. */
    if (fd >= 0 && !named) shm_unlink(shm);
    free(shm);
    if (fd < 0 || fstat(fd, &st) != 0) { if (fd >= 0) close(fd); set_error(ERROR_INVALID_PARAMETER); return NULL; }
    if ((size_t)st.st_size < size && ftruncate(fd, (off_t)size) != 0) { close(fd); set_error(ERROR_INVALID_PARAMETER); return NULL; }
    if (size == 0) size = (size_t)st.st_size;
    if (size == 0) { close(fd); set_error(ERROR_INVALID_PARAMETER); return NULL; }
    h = new_handle(K_MAPPING);
    h->fd = fd;
    h->size = size;
    set_error(existed ? ERROR_ALREADY_EXISTS : 0);
    return h;
}

void *MapViewOfFile(void *hFileMappingObject, uint32_t dwDesiredAccess, uint32_t dwFileOffsetHigh,
                    uint32_t dwFileOffsetLow, uint32_t dwNumberOfBytesToMap)
{
    handle *h = find_handle(hFileMappingObject, K_MAPPING);
    size_t offset = ((uint64_t)dwFileOffsetHigh << 32) | dwFileOffsetLow;
    size_t length;
    char *base;
    view *v;
    if (h == NULL) return NULL;
    length = dwNumberOfBytesToMap ? offset + dwNumberOfBytesToMap : h->size;
    if (offset >= h->size || length > h->size) { set_error(ERROR_INVALID_PARAMETER); return NULL; }
    base = mmap(NULL, length, (dwDesiredAccess & FILE_MAP_WRITE) ? PROT_READ | PROT_WRITE : PROT_READ, MAP_SHARED, h->fd, 0);
    if (base == MAP_FAILED) { set_error(ERROR_ACCESS_DENIED); return NULL; }
    v = malloc(sizeof *v);
    v->base = base;
    v->length = length;
    v->at = base + offset;
    pthread_mutex_lock(&view_lock);
    v->next = views;
    views = v;
    pthread_mutex_unlock(&view_lock);
    set_error(0);
    return v->at;
}

int32_t UnmapViewOfFile(void *lpBaseAddress)
{
    view **p, *v = NULL;
    pthread_mutex_lock(&view_lock);
    for (p = &views; *p != NULL; p = &(*p)->next)
        if ((*p)->at == lpBaseAddress) { v = *p; *p = v->next; break; }
    pthread_mutex_unlock(&view_lock);
    if (v == NULL) { set_error(ERROR_INVALID_PARAMETER); return 0; }
    munmap(v->base, v->length);
    free(v);
    return 1;
}

/* ---- memory ---- */

typedef struct {
    int32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys, dwTotalPageFile, dwAvailPageFile,
        dwTotalVirtual, dwAvailVirtual;
} memory_status;

static int32_t clamp32(uint64_t v) { return v > INT32_MAX ? INT32_MAX : (int32_t)v; }

void GlobalMemoryStatus(memory_status *lpBuffer)
{
    struct sysinfo si;
    uint64_t total, avail;
    if (lpBuffer == NULL || sysinfo(&si) != 0) return;
    total = (uint64_t)si.totalram * si.mem_unit;
    avail = (uint64_t)(si.freeram + si.bufferram) * si.mem_unit;
    lpBuffer->dwLength = sizeof *lpBuffer;
    lpBuffer->dwMemoryLoad = total ? (int32_t)((total - avail) * 100 / total) : 0;
    lpBuffer->dwTotalPhys = clamp32(total);
    lpBuffer->dwAvailPhys = clamp32(avail);
    lpBuffer->dwTotalPageFile = clamp32((uint64_t)si.totalswap * si.mem_unit);
    lpBuffer->dwAvailPageFile = clamp32((uint64_t)si.freeswap * si.mem_unit);
    lpBuffer->dwTotalVirtual = clamp32(total);
    lpBuffer->dwAvailVirtual = clamp32(avail);
}

/* ---- processes: the program of a process is the .exe its runtime was started with ---- */

static int program_of(int pid, char *out, size_t size)
{
    char file[64], buf[4096];
    const char *first = NULL, *chosen = NULL;
    ssize_t n;
    int fd;
    snprintf(file, sizeof file, pid ? "/proc/%d/cmdline" : "/proc/self/cmdline", pid);
    fd = open(file, O_RDONLY);
    if (fd < 0) return 0;
    n = read(fd, buf, sizeof buf - 1);
    close(fd);
    if (n <= 0) return 0;
    buf[n] = '\0';
    for (char *p = buf; p < buf + n; p += strlen(p) + 1) {
        size_t len = strlen(p);
        if (first == NULL) first = p;
        if (len > 4 && strcasecmp(p + len - 4, ".exe") == 0) { chosen = p; break; }
    }
    if (chosen == NULL) chosen = first;
    if (chosen == NULL) return 0;
    if (chosen[0] != '/' && pid == 0) {
        char cwd[PATH_MAX];
        if (getcwd(cwd, sizeof cwd) != NULL) { snprintf(out, size, "%s/%s", cwd, chosen); return 1; }
    }
    snprintf(out, size, "%s", chosen);
    return 1;
}

/* hModule is null for this process or, as the program uses it, a process id. */
int32_t GetModuleFileNameW(void *hModule, wchar16 *lpFilename, int32_t nSize)
{
    char path[PATH_MAX];
    int pid = (int)(intptr_t)hModule;
    if (!program_of(pid == getpid() ? 0 : pid, path, sizeof path)) { set_error(ERROR_FILE_NOT_FOUND); return 0; }
    return utf16_into(path, lpFilename, nSize);
}

typedef struct {
    uint32_t dwSize, cntUsage, th32ProcessID, th32DefaultHeapID, th32ModuleID, cntThreads,
        th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    wchar16 szExeFile[MAX_PATH];
    uint32_t th32MemoryBase, th32AccessKey;
} process_entry;

void *CreateToolhelp32Snapshot(uint32_t dwFlags, int32_t th32ProcessID)
{
    DIR *d = opendir("/proc");
    struct dirent *de;
    handle *h;
    int size = 64;
    if (d == NULL) { set_error(ERROR_NOT_SUPPORTED); return INVALID_HANDLE_VALUE; }
    h = new_handle(K_SNAPSHOT);
    h->pids = malloc(size * sizeof(int));
    while ((de = readdir(d)) != NULL) {
        if (!isdigit((unsigned char)de->d_name[0])) continue;
        if (h->count == size) { size *= 2; h->pids = realloc(h->pids, size * sizeof(int)); }
        h->pids[h->count++] = atoi(de->d_name);
    }
    closedir(d);
    return h;
}

int32_t CloseToolhelp32Snapshot(void *hSnapshot)
{
    if (find_handle(hSnapshot, K_SNAPSHOT) == NULL) return 0;
    return CloseHandle(hSnapshot);
}

static int32_t next_process(handle *h, process_entry *pe)
{
    char path[PATH_MAX], stat_file[64], line[512];
    while (h->next < h->count) {
        int pid = h->pids[h->next++];
        const char *name;
        FILE *f;
        if (!program_of(pid, path, sizeof path)) continue;
        name = strrchr(path, '/');
        name = name ? name + 1 : path;
        memset(pe, 0, sizeof *pe);
        pe->dwSize = sizeof *pe;
        pe->th32ProcessID = (uint32_t)pid;
        snprintf(stat_file, sizeof stat_file, "/proc/%d/status", pid);
        if ((f = fopen(stat_file, "r")) != NULL) {
            while (fgets(line, sizeof line, f)) {
                if (strncmp(line, "PPid:", 5) == 0) pe->th32ParentProcessID = (uint32_t)atoi(line + 5);
                else if (strncmp(line, "Threads:", 8) == 0) pe->cntThreads = (uint32_t)atoi(line + 8);
            }
            fclose(f);
        }
        utf16_into(name, pe->szExeFile, MAX_PATH);
        return 1;
    }
    set_error(ERROR_NO_MORE_FILES);
    return 0;
}

int32_t Process32First(void *hSnapshot, process_entry *lppe)
{
    handle *h = find_handle(hSnapshot, K_SNAPSHOT);
    if (h == NULL || lppe == NULL) return 0;
    h->next = 0;
    return next_process(h, lppe);
}

int32_t Process32Next(void *hSnapshot, process_entry *lppe)
{
    handle *h = find_handle(hSnapshot, K_SNAPSHOT);
    if (h == NULL || lppe == NULL) return 0;
    return next_process(h, lppe);
}

/* ---- fonts ---- */

/* Installs a font file for this run (no other program sees it); returns the fonts added, 0 when
   the file is not a font or fontconfig is absent. */
int32_t AddFontResourceW(const wchar16 *lpszFilename)
{
    typedef int (*app_font_add_file)(void *config, const unsigned char *file);
    static app_font_add_file add = NULL;
    static int looked = 0;
    char *path;
    int ok;
    if (!looked) {
        void *lib = dlopen("libfontconfig.so.1", RTLD_NOW);
        if (lib != NULL) add = (app_font_add_file)dlsym(lib, "FcConfigAppFontAddFile");
        looked = 1;
    }
    path = local_path(lpszFilename);
    ok = add != NULL && path != NULL && add(NULL, (const unsigned char *)path);
    free(path);
    return ok ? 1 : 0;
}

/* ---- shell, windows, caret and gestures: nothing of the CE shell exists here ---- */

void *FindWindowW(const wchar16 *lpClassName, const wchar16 *lpWindowName) { return NULL; }

int32_t ShowWindow(void *hWnd, int32_t nCmdShow) { return 0; }

/* There is no input panel, so it is always hidden. */
int32_t SipShowIM(int32_t dwFlag) { return 1; }

intptr_t SendMessageW(void *hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam) { return 0; }

int32_t EnableWindow(void *hWnd, int32_t bEnable) { return 0; }

/* Mono's text boxes draw their own caret. */
int32_t CreateCaret(void *hWnd, int32_t hBitmap, int32_t nWidth, int32_t nHeight) { return 1; }
int32_t SetCaretPos(int32_t x, int32_t y) { return 1; }
int32_t ShowCaret(void *hWnd) { return 1; }
int32_t HideCaret(void *hWnd) { return 1; }
int32_t DestroyCaret(void) { return 1; }

/* No gesture messages arrive here, so there is no gesture to describe. */
int32_t GetGestureInfo(void *hGestureInfo, void *pGestureInfo) { set_error(ERROR_INVALID_HANDLE); return 0; }
