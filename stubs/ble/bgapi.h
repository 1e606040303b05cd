/* The BGAPI messages that the Bluetooth host library stand-in (sl_bt.c) and the BGM111 chip
 * stand-in (bgm111.c) exchange over the chip's UART: a 4-byte header (the message type with the
 * payload length's high bits, the length's low byte, the class, the method), then the payload.
 * Commands and their responses are of type 0x20, events of type 0xA0; a response's payload
 * starts with the 16-bit result (0 is success). Multi-byte fields are little-endian. */
#ifndef BGAPI_H
#define BGAPI_H

#define BGAPI_COMMAND 0x20
#define BGAPI_EVENT 0xA0

#define BGAPI_SYSTEM 0x01
#define BGAPI_SYSTEM_BOOT 0x00 /* event */
#define BGAPI_SYSTEM_GET_IDENTITY_ADDRESS 0x15
#define BGAPI_SYSTEM_GET_VERSION 0x1b
#define BGAPI_ADVERTISER 0x04
#define BGAPI_ADVERTISER_CREATE_SET 0x01
#define BGAPI_ADVERTISER_START 0x09
#define BGAPI_ADVERTISER_STOP 0x0a
#define BGAPI_ADVERTISER_SET_DATA 0x0f
#define BGAPI_CONNECTION 0x06
#define BGAPI_CONNECTION_CLOSE 0x04

#define BGAPI_NOT_FOUND 0x000D
#define BGAPI_NOT_SUPPORTED 0x000F
#define BGAPI_TIMEOUT 0x0007

#endif
