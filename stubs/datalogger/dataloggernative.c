/*
 * Stand-in for the data logger's native drawing store, VALBERA.App.DataLoggerNative.dll, which
 * the DrawingDataManager of the data logger (054) imports. It is not the device's library: it
 * exports just the calls DrawingDataManager makes. Each store keeps one channel's logged points
 * in order (a point is the DPoint the callers pass: x, y, its text, its type) and hands them back
 * thinned: from a start index, every rate-th point, at most a given count.
 *
 * Built by gcc beside the app (out/Apps/libVALBERA.App.DataLoggerNative.so), where Mono finds it
 * by the imported name. The logger adds points on its sampling thread while the screen reads
 * them, so each store has its own lock.
 */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    double x;
    double y;
    char *text;
    int type;
} DPoint;

typedef struct
{
    DPoint *points;
    int count;
    int capacity;
    pthread_mutex_t lock;
} Store;

static char *copy_text(const char *text)
{
    return text != NULL ? strdup(text) : NULL;
}

/* A new empty store with room for sampleCount points; it grows past that when needed. */
int InitializeDrawingDataManagerNative(Store **store, int sampleCount)
{
    Store *s;
    if (store == NULL || sampleCount <= 0)
        return 0;
    s = calloc(1, sizeof(Store));
    if (s == NULL)
        return 0;
    s->points = malloc(sizeof(DPoint) * (size_t)sampleCount);
    if (s->points == NULL)
    {
        free(s);
        return 0;
    }
    s->capacity = sampleCount;
    pthread_mutex_init(&s->lock, NULL);
    *store = s;
    return 1;
}

/* Frees every store of the array; empty slots (a failed initialization) are skipped. */
void UninitializeDrawingDataManagersNative(Store **stores, int count)
{
    int i, j;
    for (i = 0; stores != NULL && i < count; i++)
    {
        Store *s = stores[i];
        if (s == NULL)
            continue;
        for (j = 0; j < s->count; j++)
            free(s->points[j].text);
        free(s->points);
        pthread_mutex_destroy(&s->lock);
        free(s);
    }
}

void AddPointNative(Store *s, const DPoint *point)
{
    if (s == NULL || point == NULL)
        return;
    pthread_mutex_lock(&s->lock);
    if (s->count == s->capacity)
    {
        DPoint *bigger = realloc(s->points, sizeof(DPoint) * (size_t)s->capacity * 2);
        if (bigger == NULL)
        {
            pthread_mutex_unlock(&s->lock);
            return;
        }
        s->points = bigger;
        s->capacity *= 2;
    }
    s->points[s->count] = *point;
    s->points[s->count].text = copy_text(point->text);
    s->count++;
    pthread_mutex_unlock(&s->lock);
}

int GetPointCountNative(Store *s)
{
    int count;
    if (s == NULL)
        return 0;
    pthread_mutex_lock(&s->lock);
    count = s->count;
    pthread_mutex_unlock(&s->lock);
    return count;
}

/* How many points start, start + rate, ... lie among the n stored, at most pointCount. */
static int drawing_count(int n, int rate, int start, int pointCount)
{
    int available;
    if (rate < 1)
        rate = 1;
    if (start < 0)
        start = 0;
    if (start >= n || pointCount <= 0)
        return 0;
    available = (n - start + rate - 1) / rate;
    return available < pointCount ? available : pointCount;
}

int GetDrawingDatasCountNative(Store *s, int sampleRate, int startIndex, int pointCount)
{
    int count;
    if (s == NULL)
        return 0;
    pthread_mutex_lock(&s->lock);
    count = drawing_count(s->count, sampleRate, startIndex, pointCount);
    pthread_mutex_unlock(&s->lock);
    return count;
}

/* Copies those points into the caller's array (each text a copy the caller's marshaler owns). */
int GetDrawingDatasNative(Store *s, int sampleRate, int startIndex, int pointCount, DPoint *points)
{
    int count, i;
    if (s == NULL || points == NULL)
        return 0;
    if (sampleRate < 1)
        sampleRate = 1;
    if (startIndex < 0)
        startIndex = 0;
    pthread_mutex_lock(&s->lock);
    count = drawing_count(s->count, sampleRate, startIndex, pointCount);
    for (i = 0; i < count; i++)
    {
        const DPoint *from = &s->points[startIndex + i * sampleRate];
        points[i] = *from;
        points[i].text = copy_text(from->text);
    }
    pthread_mutex_unlock(&s->lock);
    return count;
}
