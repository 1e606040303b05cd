/* Stand-in for the BGM111 Bluetooth chip at the far end of its UART (COM1), a device: included
 * by the module simulator (modsim.c), which links the port. It boots (the boot event, as after
 * the reset the program gives it through its enable pin) and answers the BGAPI commands
 * (bgapi.h) the host library stand-in sl_bt.c sends: its firmware version, its address, an
 * advertising set, the set's data, advertising on and off. No central ever connects, so closing
 * a connection finds none; other commands are not supported. */
#include "../ble/bgapi.h"

#define BGAPI 2

static int ble_sets;
static int ble_advertising;

static void bgapi_send(struct port *p, int type, int class_id, int method, const unsigned char *payload, int n)
{
    unsigned char frame[4 + 64];
    frame[0] = (unsigned char)(type | ((n >> 8) & 0x07));
    frame[1] = (unsigned char)n;
    frame[2] = (unsigned char)class_id;
    frame[3] = (unsigned char)method;
    memcpy(frame + 4, payload, (size_t)n);
    send_all(p, frame, (size_t)(4 + n));
}

/* The boot event: firmware 2.13.10.0, bootloader 0, hardware 1, hash 0. */
static void bgapi_boot(struct port *p)
{
    static const unsigned char boot[18] = { 2, 0, 13, 0, 10, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0 };
    bgapi_send(p, BGAPI_EVENT, BGAPI_SYSTEM, BGAPI_SYSTEM_BOOT, boot, sizeof boot);
}

static int bgapi_frame(struct port *p)
{
    if (p->count < 4)
        return 0;
    int n = p->in[1] | ((p->in[0] & 0x07) << 8);
    if (p->count < 4 + n)
        return 0;
    unsigned char r[32] = { 0 };
    int rn = 2, result = 0;
    switch ((p->in[2] << 8) | p->in[3])
    {
    case (BGAPI_SYSTEM << 8) | BGAPI_SYSTEM_GET_VERSION:
        r[2] = 2, r[4] = 13, r[6] = 10, rn = 18;
        break;
    case (BGAPI_SYSTEM << 8) | BGAPI_SYSTEM_GET_IDENTITY_ADDRESS:
        memcpy(r + 2, "\x11\x22\x33\x57\x0b\x00", 6), rn = 9;
        break;
    case (BGAPI_ADVERTISER << 8) | BGAPI_ADVERTISER_CREATE_SET:
        r[2] = (unsigned char)ble_sets++, rn = 3;
        break;
    case (BGAPI_ADVERTISER << 8) | BGAPI_ADVERTISER_SET_DATA:
        result = n >= 3 && p->in[4] < ble_sets && p->in[6] <= 31 ? 0 : 0x0021;
        break;
    case (BGAPI_ADVERTISER << 8) | BGAPI_ADVERTISER_START:
    case (BGAPI_ADVERTISER << 8) | BGAPI_ADVERTISER_STOP:
        if (n >= 1 && p->in[4] < ble_sets)
            ble_advertising = p->in[3] == BGAPI_ADVERTISER_START;
        else
            result = BGAPI_NOT_FOUND;
        break;
    case (BGAPI_CONNECTION << 8) | BGAPI_CONNECTION_CLOSE:
        result = BGAPI_NOT_FOUND;
        break;
    default:
        result = BGAPI_NOT_SUPPORTED;
    }
    r[0] = (unsigned char)result;
    r[1] = (unsigned char)(result >> 8);
    bgapi_send(p, BGAPI_COMMAND, p->in[2], p->in[3], r, rn);
    return 4 + n;
}
