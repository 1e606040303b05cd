/* Stand-in for the BGM111 Bluetooth chip's host library, Lib/SiliconLabsBleSDKCED.dll (its
 * network co-processor API), built into out/libsl_bt.so and mapped for Mono in the program's
 * .config. It exports the calls the program makes (049 NcpHostCommon, Advertiser, Connection):
 * each command is framed as a BGAPI message (bgapi.h) and written to the chip's UART through the
 * write callback the program registers, and the response is read back through its read
 * callback; events that arrive meanwhile are kept for sl_bt_pop_event, which otherwise takes an
 * event from the UART when the peek callback says one waits. The chip at the UART's far end is
 * bgm111.c, in the module simulator. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include "bgapi.h"

typedef void (*write_fn)(uint32_t length, const uint8_t *data);
typedef int (*read_fn)(uint32_t length, uint8_t *data);
typedef int (*peek_fn)(void);

/* As the program's BlueToothApiMessage: the header as one 32-bit word, then the payload. */
struct message
{
    uint32_t header;
    uint8_t data[256];
};

static write_fn port_write;
static read_fn port_read;
static peek_fn port_peek;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct message events[16];
static int event_count;

uint32_t sl_bt_api_initialize_nonblock(write_fn w, read_fn r, peek_fn p)
{
    port_write = w;
    port_read = r;
    port_peek = p;
    return 0;
}

static int read_message(struct message *m)
{
    uint8_t h[4];
    if (port_read(4, h) != 4)
        return -1;
    int length = h[1] | ((h[0] & 0x07) << 8);
    m->header = h[0] | (h[1] << 8) | (h[2] << 16) | ((uint32_t)h[3] << 24);
    if (length > (int)sizeof m->data || (length > 0 && port_read((uint32_t)length, m->data) != length))
        return -1;
    return length;
}

/* Sends a command and waits for its response; out receives the response's payload after the
 * result. Returns the result, or a timeout when the line fails. */
static uint32_t command(int class_id, int method, const uint8_t *params, int n, uint8_t *out, int out_n)
{
    uint8_t frame[4 + 256];
    struct message m;
    uint32_t result = BGAPI_TIMEOUT;
    frame[0] = (uint8_t)(BGAPI_COMMAND | ((n >> 8) & 0x07));
    frame[1] = (uint8_t)n;
    frame[2] = (uint8_t)class_id;
    frame[3] = (uint8_t)method;
    memcpy(frame + 4, params, (size_t)n);
    pthread_mutex_lock(&lock);
    if (port_write != NULL)
    {
        port_write((uint32_t)(4 + n), frame);
        while (read_message(&m) >= 0)
        {
            if ((m.header & 0xf8) == BGAPI_EVENT)
            {
                if (event_count < 16)
                    events[event_count++] = m;
                continue;
            }
            if (((m.header >> 16) & 0xff) != (uint32_t)class_id || (m.header >> 24) != (uint32_t)method)
                continue;
            result = m.data[0] | (m.data[1] << 8);
            memcpy(out, m.data + 2, (size_t)out_n);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

uint32_t sl_bt_pop_event(struct message *m)
{
    uint32_t result = BGAPI_NOT_FOUND;
    pthread_mutex_lock(&lock);
    if (event_count > 0)
    {
        *m = events[0];
        memmove(events, events + 1, sizeof events[0] * (size_t)--event_count);
        result = 0;
    }
    else if (port_peek != NULL && port_peek() >= 4 && read_message(m) >= 0 && (m->header & 0xf8) == BGAPI_EVENT)
        result = 0;
    pthread_mutex_unlock(&lock);
    return result;
}

static uint16_t u16(const uint8_t *d) { return (uint16_t)(d[0] | (d[1] << 8)); }
static uint32_t u32(const uint8_t *d) { return d[0] | (d[1] << 8) | (d[2] << 16) | ((uint32_t)d[3] << 24); }

uint32_t sl_bt_system_get_version(uint16_t *major, uint16_t *minor, uint16_t *patch, uint16_t *build,
    uint32_t *bootloader, uint32_t *hash)
{
    uint8_t r[16] = { 0 };
    uint32_t result = command(BGAPI_SYSTEM, BGAPI_SYSTEM_GET_VERSION, NULL, 0, r, sizeof r);
    *major = u16(r);
    *minor = u16(r + 2);
    *patch = u16(r + 4);
    *build = u16(r + 6);
    *bootloader = u32(r + 8);
    *hash = u32(r + 12);
    return result;
}

uint32_t sl_bt_system_get_identity_address(uint8_t address[6], uint8_t *type)
{
    uint8_t r[7] = { 0 };
    uint32_t result = command(BGAPI_SYSTEM, BGAPI_SYSTEM_GET_IDENTITY_ADDRESS, NULL, 0, r, sizeof r);
    memcpy(address, r, 6);
    *type = r[6];
    return result;
}

uint32_t sl_bt_advertiser_create_set(uint8_t *handle)
{
    return command(BGAPI_ADVERTISER, BGAPI_ADVERTISER_CREATE_SET, NULL, 0, handle, 1);
}

uint32_t sl_bt_advertiser_set_data(uint8_t handle, uint8_t packet_type, uint32_t length, const uint8_t *data)
{
    uint8_t p[3 + 255];
    if (length > 255)
        return 0x0021; /* invalid parameter */
    p[0] = handle;
    p[1] = packet_type;
    p[2] = (uint8_t)length;
    memcpy(p + 3, data, length);
    return command(BGAPI_ADVERTISER, BGAPI_ADVERTISER_SET_DATA, p, 3 + (int)length, NULL, 0);
}

uint32_t sl_bt_advertiser_start(uint8_t handle, uint8_t discover, uint8_t connect)
{
    uint8_t p[3] = { handle, discover, connect };
    return command(BGAPI_ADVERTISER, BGAPI_ADVERTISER_START, p, 3, NULL, 0);
}

uint32_t sl_bt_advertiser_stop(uint8_t handle)
{
    return command(BGAPI_ADVERTISER, BGAPI_ADVERTISER_STOP, &handle, 1, NULL, 0);
}

uint32_t sl_bt_connection_close(uint8_t connection)
{
    return command(BGAPI_CONNECTION, BGAPI_CONNECTION_CLOSE, &connection, 1, NULL, 0);
}
