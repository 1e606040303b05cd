/* Stand-in for the fieldbus communication module (FF H1 and PROFIBUS PA) on an external port
 * (COM5 or COM6), instead of the pressure module there: included by the module simulator
 * (modsim.c), which puts it on the port that MODSIM_FIELDBUS names (run.sh --fieldbus). It
 * answers the frames the program's FieldbusModule, FleldbusCommands and FieldbusService send
 * before the fieldbus service takes the port over (the service stand-in, ../fieldbus/service.c,
 * then asks it only for the online test): the online test (code 5), a 12-byte reply; the reset
 * (1); the FF (3) and PA (4) firmware versions, 150 bytes with the version record at 4..147.
 * Framing, as the program's requests show it: code, a second byte, the frame's length (16 bits,
 * low byte first), data, and a CRC-16 (reflected polynomial 0x8408, initial 0, final XOR 0xFFFF,
 * low byte first) of the bytes before it; a reply echoes the first two bytes. Bytes that begin
 * no valid request are dropped. */

#define FIELDBUS 3

static unsigned short fieldbus_crc(const unsigned char *d, int n)
{
    unsigned short crc = 0;
    for (int i = 0; i < n; i++)
    {
        crc ^= d[i];
        for (int b = 0; b < 8; b++)
            crc = (crc & 1) ? (unsigned short)((crc >> 1) ^ 0x8408) : (unsigned short)(crc >> 1);
    }
    return (unsigned short)(crc ^ 0xFFFF);
}

static void fieldbus_send(struct port *p, const unsigned char *request, const unsigned char *data, int n)
{
    unsigned char frame[160];
    int length = n + 6;
    frame[0] = request[0];
    frame[1] = request[1];
    frame[2] = (unsigned char)length;
    frame[3] = (unsigned char)(length >> 8);
    memcpy(frame + 4, data, (size_t)n);
    unsigned short crc = fieldbus_crc(frame, length - 2);
    frame[length - 2] = (unsigned char)crc;
    frame[length - 1] = (unsigned char)(crc >> 8);
    send_all(p, frame, (size_t)length);
}

/* The version record: device id, hardware revision, serial number, boot block version and its
 * text, firmware version and its text. */
static void fieldbus_version(struct port *p, const unsigned char *request, const char *firmware)
{
    unsigned char record[144] = { 0 };
    record[0] = 0x20;                  /* device id */
    record[2] = 2;                     /* hardware revision */
    record[4] = 123456 & 0xFF;         /* serial number 123456, low byte first */
    record[5] = (123456 >> 8) & 0xFF;
    record[6] = 123456 >> 16;
    record[8] = 1;                     /* boot block version 1 */
    memcpy(record + 12, "Boot V1.0.0", 11);
    record[76] = 1;
    memcpy(record + 80, firmware, strlen(firmware));
    fieldbus_send(p, request, record, sizeof record);
}

static int fieldbus_frame(struct port *p)
{
    static const unsigned char status[6] = { 2, 0, 0, 0, 0, 0 };
    if (p->count < 4)
        return 0;
    int length = p->in[2] | (p->in[3] << 8);
    if (length != 6 && length != 8)
        return 1;
    if (p->count < length)
        return 0;
    unsigned short crc = fieldbus_crc(p->in, length - 2);
    if (p->in[length - 2] != (unsigned char)crc || p->in[length - 1] != (unsigned char)(crc >> 8))
        return 1;
    switch (p->in[0])
    {
    case 1:
        fieldbus_send(p, p->in, NULL, 0);
        break;
    case 3:
        fieldbus_version(p, p->in, "FF V1.2.0");
        break;
    case 4:
        fieldbus_version(p, p->in, "PA V1.1.3");
        break;
    case 5:
        fieldbus_send(p, p->in, status, sizeof status);
        break;
    }
    return length;
}

/* Puts the fieldbus module on the named external port. */
static void fieldbus_place(const char *name)
{
    for (int i = 0; name && i < PORT_COUNT; i++)
        if (strcmp(ports[i].name, name) == 0 && ports[i].kind == ASCII)
        {
            ports[i].kind = FIELDBUS;
            ports[i].model = "FBM";
        }
}
