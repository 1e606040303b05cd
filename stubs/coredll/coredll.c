/*
 * Stand-in for the Windows CE system library coredll.dll, which does not exist off the device.
 * Built by the normal build (gcc) into out/libcoredll.so; VALBERA.exe.config maps "coredll.dll"
 * to it for Mono. It exports only the functions the program imports and does their work with
 * POSIX threads and semaphores. A named semaphore is a POSIX named semaphore, so it is shared
 * between processes as on the device. There is no device manager here, so FindFirstDevice finds
 * nothing.
 */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <semaphore.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define WAIT_OBJECT_0 0x00000000u
#define WAIT_TIMEOUT 0x00000102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define CREATE_SUSPENDED 0x00000004u
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_ALREADY_EXISTS 183
#define ERROR_NO_MORE_ITEMS 259
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

typedef uint32_t (*thread_proc)(void *);

enum kind { K_THREAD = 0x54485244, K_SEMAPHORE = 0x53454d41 };

typedef struct handle {
    uint32_t kind;
    /* thread */
    pthread_t thread;
    thread_proc proc;
    void *param;
    int started;
    int finished;
    uint32_t exit_code;
    pthread_mutex_t lock;
    pthread_cond_t changed;
    /* semaphore */
    sem_t own;
    sem_t *sem;
    char *name;
} handle;

static void set_error(int code) { errno = code; }

static void deadline_after(struct timespec *ts, uint32_t ms)
{
    clock_gettime(CLOCK_REALTIME, ts);
    ts->tv_sec += ms / 1000;
    ts->tv_nsec += (long)(ms % 1000) * 1000000L;
    if (ts->tv_nsec >= 1000000000L) { ts->tv_sec++; ts->tv_nsec -= 1000000000L; }
}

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

static int start_thread(handle *h)
{
    if (pthread_create(&h->thread, NULL, thread_main, h) != 0) return 0;
    pthread_detach(h->thread);
    h->started = 1;
    return 1;
}

void *CreateThread(void *lpsa, uint32_t cbStack, thread_proc lpStartAddr, void *lpvThreadParam,
                   uint32_t fdwCreate, uint32_t *lpIDThread)
{
    static uint32_t next_id = 1;
    handle *h;
    if (lpStartAddr == NULL) { set_error(ERROR_INVALID_PARAMETER); return NULL; }
    h = calloc(1, sizeof *h);
    h->kind = K_THREAD;
    h->proc = lpStartAddr;
    h->param = lpvThreadParam;
    pthread_mutex_init(&h->lock, NULL);
    pthread_cond_init(&h->changed, NULL);
    if (lpIDThread) *lpIDThread = __sync_fetch_and_add(&next_id, 1);
    if (!(fdwCreate & CREATE_SUSPENDED) && !start_thread(h)) { free(h); set_error(ERROR_INVALID_PARAMETER); return NULL; }
    return h;
}

void *CreateSemaphore(void *lpSemaphoreAttributes, int32_t lInitialCount, int32_t lMaximumCount,
                      const char *lpName)
{
    handle *h;
    if (lMaximumCount <= 0 || lInitialCount < 0 || lInitialCount > lMaximumCount) {
        set_error(ERROR_INVALID_PARAMETER);
        return NULL;
    }
    h = calloc(1, sizeof *h);
    h->kind = K_SEMAPHORE;
    if (lpName != NULL && lpName[0] != '\0') {
        size_t n = strlen(lpName);
        char *posix = malloc(n + 2);
        posix[0] = '/';
        for (size_t i = 0; i <= n; i++) posix[i + 1] = (lpName[i] == '/') ? '_' : lpName[i];
        h->name = posix;
        h->sem = sem_open(posix, O_CREAT | O_EXCL, 0666, (unsigned)lInitialCount);
        if (h->sem == SEM_FAILED && errno == EEXIST) {
            h->sem = sem_open(posix, 0);
            if (h->sem != SEM_FAILED) { set_error(ERROR_ALREADY_EXISTS); return h; }
        }
        if (h->sem == SEM_FAILED) { free(posix); free(h); set_error(ERROR_INVALID_PARAMETER); return NULL; }
    } else {
        sem_init(&h->own, 0, (unsigned)lInitialCount);
        h->sem = &h->own;
    }
    set_error(0);
    return h;
}

int32_t WaitForSingleObject(void *hHandle, int32_t dwMilliseconds)
{
    handle *h = hHandle;
    uint32_t ms = (uint32_t)dwMilliseconds;
    struct timespec ts;
    int rc;
    if (h == NULL || h == INVALID_HANDLE_VALUE) { set_error(ERROR_INVALID_HANDLE); return (int32_t)WAIT_FAILED; }
    if (h->kind == K_SEMAPHORE) {
        if (ms == INFINITE) {
            while ((rc = sem_wait(h->sem)) != 0 && errno == EINTR) { }
        } else {
            deadline_after(&ts, ms);
            while ((rc = sem_timedwait(h->sem, &ts)) != 0 && errno == EINTR) { }
            if (rc != 0 && errno == ETIMEDOUT) return (int32_t)WAIT_TIMEOUT;
        }
        return rc == 0 ? (int32_t)WAIT_OBJECT_0 : (int32_t)WAIT_FAILED;
    }
    if (h->kind == K_THREAD) {
        rc = 0;
        deadline_after(&ts, ms);
        pthread_mutex_lock(&h->lock);
        while (!h->finished && rc == 0)
            rc = (ms == INFINITE) ? pthread_cond_wait(&h->changed, &h->lock)
                                  : pthread_cond_timedwait(&h->changed, &h->lock, &ts);
        pthread_mutex_unlock(&h->lock);
        return h->finished ? (int32_t)WAIT_OBJECT_0 : (int32_t)WAIT_TIMEOUT;
    }
    set_error(ERROR_INVALID_HANDLE);
    return (int32_t)WAIT_FAILED;
}

int32_t CloseHandle(void *hObject)
{
    handle *h = hObject;
    if (h == NULL || h == INVALID_HANDLE_VALUE) { set_error(ERROR_INVALID_HANDLE); return 0; }
    if (h->kind == K_SEMAPHORE) {
        if (h->sem == &h->own) sem_destroy(&h->own);
        else sem_close(h->sem);
        free(h->name);
        h->kind = 0;
        free(h);
        return 1;
    }
    if (h->kind == K_THREAD) {
        /* A running thread keeps its handle; it is only forgotten by the caller. */
        return 1;
    }
    set_error(ERROR_INVALID_HANDLE);
    return 0;
}

void *FindFirstDevice(int32_t searchType, const uint8_t *searchParam, void *pdi)
{
    set_error(ERROR_NO_MORE_ITEMS);
    return INVALID_HANDLE_VALUE;
}
