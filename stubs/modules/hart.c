/* Stand-in for a HART field device on the loop that the electric measure module's HART item
 * measures, included by modsim.c: the far end of the HART modem's port (COM7, the port
 * VALBERA.FieldBus.HART.Hart opens; a 1200 baud 8O1 line on the device, a pseudo-terminal here).
 * It is a HART 5 pressure transmitter: manufacturer 0x60, device type 0x01 (expanded 0x6001),
 * device revision 1, device ID 0x000123, polling address 0, tag "PT-101". Its sensor input is the
 * loop current the source module drives (electric.c): the PV is that current mapped over the
 * range (4 mA the LRV, 20 mA the URV, in the PV unit, kPa at first), then corrected by the sensor
 * trim (one point: an offset; two points: a line through both), so a rerange or a trim changes
 * what it reads. It answers the request frames the program's HartFrame writes (preambles, a
 * short frame for command 0, long frames for the rest, XOR check byte; a frame whose check byte
 * is wrong gets no answer, as on a line):
 *   0 identity; 1 PV; 2 current and percent of range; 3 current and PV; 6 polling address;
 *   12/17 message; 13/18 tag, descriptor, date; 14 sensor limits; 15 range; 16/19 final assembly
 *   number; 34 damping; 35 range (in the PV unit); 36/37 URV/LRV at the present PV; 38 reset
 *   the configuration changed flag; 40 fixed current; 41 self test; 42 reset; 43 PV zero;
 *   44 PV unit; 45/46 loop current trims; 47 transfer function; 48 additional status;
 *   50 variable assignments; 59 preambles; 80/82/83 the trim points (common practice);
 *   134/135 the lower/upper trim at a value (unit, value), as the device class VDD_0060 sends.
 * Other commands answer response code 64 (not implemented); too few data bytes 5, a value out
 * of its limits the command's own code. The status byte after the response code carries the
 * configuration changed flag (0x40) from a write until command 38, and the fixed current flag
 * (0x08). While a file HART.absent stands in the program's folder (modsim's), the device is
 * unplugged: nothing answers. */

static struct
{
    int address;
    unsigned char tag[6], descriptor[12], date[3], message[24], assembly[3];
    int pv_unit, transfer, write_protect, preambles;
    float lrv, urv, damping, fixed, upper_limit, lower_limit, min_span;
    float trim_raw[2], trim_value[2];
    int trimmed[2];
    int config_changed;
} hd = {
    0,
    /* "PT-101  " in packed ASCII */
    { 0x41, 0x4B, 0x71, 0xC3, 0x18, 0x20 },
    /* "LOOP TRANSMITTER" */
    { 0x30, 0xF3, 0xD0, 0x81, 0x44, 0x81, 0x39, 0x33, 0x49, 0x51, 0x41, 0x52 },
    { 15, 12, 126 },
    /* "MODULE SIMULATOR" and spaces */
    { 0x34, 0xF1, 0x15, 0x30, 0x58, 0x13, 0x24, 0xD5, 0x4C, 0x05, 0x43, 0xD2, 0x82, 0x08, 0x20,
      0x82, 0x08, 0x20, 0x82, 0x08, 0x20, 0x82, 0x08, 0x20 },
    { 0x00, 0x30, 0x39 },
    12, 0, 0, 5,
    0, 100, 0.5f, 0, 200, -100, 1,
    { 0, 0 }, { 0, 0 }, { 0, 0 },
    0
};

static const unsigned char hart_id[3] = { 0x00, 0x01, 0x23 };

/* kPa in one unit of the pressure units the device takes (HART unit codes); 0: not taken. */
static float hart_unit_kpa(int code)
{
    switch (code)
    {
    case 6: return 6.894757f;    /* psi */
    case 7: return 100.0f;       /* bar */
    case 8: return 0.1f;         /* mbar */
    case 11: return 0.001f;      /* Pa */
    case 12: return 1.0f;        /* kPa */
    case 237: return 1000.0f;    /* MPa */
    default: return 0;
    }
}

static float hart_current(void)
{
    return hd.fixed != 0 ? hd.fixed : es_output('A');
}

/* The PV before the trim: the source's loop current over the range. */
static float hart_raw_pv(void)
{
    return hd.lrv + (es_output('A') - 4.0f) / 16.0f * (hd.urv - hd.lrv);
}

static float hart_pv(void)
{
    float raw = hart_raw_pv();
    if (hd.trimmed[0] && hd.trimmed[1] && hd.trim_raw[1] != hd.trim_raw[0])
        return hd.trim_value[0] + (raw - hd.trim_raw[0]) * (hd.trim_value[1] - hd.trim_value[0]) / (hd.trim_raw[1] - hd.trim_raw[0]);
    if (hd.trimmed[0] || hd.trimmed[1])
    {
        int i = hd.trimmed[0] ? 0 : 1;
        return raw + hd.trim_value[i] - hd.trim_raw[i];
    }
    return raw;
}

static void hart_trim(int point, float value)
{
    hd.trim_raw[point] = hart_raw_pv();
    hd.trim_value[point] = value;
    hd.trimmed[point] = 1;
}

/* Fills reply with the data of the answer; returns its length, or -(response code) for an
 * answer with no data. */
static int hart_command(int command, const unsigned char *d, int n, unsigned char *r)
{
    float pv = hart_pv(), k;
    int len = 0;
    switch (command)
    {
    case 0:
        r[0] = 254; r[1] = 0x60; r[2] = 0x01; r[3] = (unsigned char)hd.preambles; r[4] = 5;
        r[5] = 1; r[6] = 1; r[7] = 1 << 3; r[8] = 0;
        memcpy(r + 9, hart_id, 3);
        return 12;
    case 1:
        r[0] = (unsigned char)hd.pv_unit;
        return 1 + put_float(r + 1, pv);
    case 2:
        len = put_float(r, hart_current());
        return len + put_float(r + len, hd.urv != hd.lrv ? (pv - hd.lrv) / (hd.urv - hd.lrv) * 100 : 0);
    case 3:
        len = put_float(r, hart_current());
        r[len++] = (unsigned char)hd.pv_unit;
        return len + put_float(r + len, pv);
    case 6:
        if (n < 1) return -5;
        if (d[0] > 15) return -2;
        hd.address = d[0];
        hd.config_changed = 1;
        r[0] = d[0];
        return 1;
    case 12:
        memcpy(r, hd.message, 24);
        return 24;
    case 13:
        memcpy(r, hd.tag, 6); memcpy(r + 6, hd.descriptor, 12); memcpy(r + 18, hd.date, 3);
        return 21;
    case 14:
        r[0] = 0x00; r[1] = 0x12; r[2] = 0x34; r[3] = (unsigned char)hd.pv_unit;
        len = 4 + put_float(r + 4, hd.upper_limit);
        len += put_float(r + len, hd.lower_limit);
        return len + put_float(r + len, hd.min_span);
    case 15:
        r[0] = 0; r[1] = (unsigned char)hd.transfer; r[2] = (unsigned char)hd.pv_unit;
        len = 3 + put_float(r + 3, hd.urv);
        len += put_float(r + len, hd.lrv);
        len += put_float(r + len, hd.damping);
        r[len++] = (unsigned char)hd.write_protect;
        r[len++] = 250;
        return len;
    case 16:
        memcpy(r, hd.assembly, 3);
        return 3;
    case 17:
        if (n < 24) return -5;
        memcpy(hd.message, d, 24);
        break;
    case 18:
        if (n < 21) return -5;
        memcpy(hd.tag, d, 6); memcpy(hd.descriptor, d + 6, 12); memcpy(hd.date, d + 18, 3);
        break;
    case 19:
        if (n < 3) return -5;
        memcpy(hd.assembly, d, 3);
        break;
    case 34:
        if (n < 4) return -5;
        if (get_float(d) < 0 || get_float(d) > 60) return -3;
        hd.damping = get_float(d);
        break;
    case 35:
    {
        if (n < 9) return -5;
        k = hart_unit_kpa(d[0]);
        if (k == 0) return -2;
        float urv = get_float(d + 1) * k / hart_unit_kpa(hd.pv_unit);
        float lrv = get_float(d + 5) * k / hart_unit_kpa(hd.pv_unit);
        if (lrv > hd.upper_limit) return -9;
        if (lrv < hd.lower_limit) return -10;
        if (urv > hd.upper_limit) return -11;
        if (urv < hd.lower_limit) return -12;
        if (urv - lrv < hd.min_span && lrv - urv < hd.min_span) return -14;
        hd.urv = urv;
        hd.lrv = lrv;
        n = 9;
        break;
    }
    case 36:
        hd.urv = pv;
        hd.config_changed = 1;
        return 0;
    case 37:
        hd.lrv = pv;
        hd.config_changed = 1;
        return 0;
    case 38:
        hd.config_changed = 0;
        return 0;
    case 40:
        if (n < 4) return -5;
        hd.fixed = get_float(d);
        return put_float(r, hd.fixed);
    case 41:
    case 42:
        return 0;
    case 43:
        hart_trim(0, 0);
        hd.trimmed[1] = 0;
        hd.config_changed = 1;
        return 0;
    case 44:
        if (n < 1) return -5;
        k = hart_unit_kpa(d[0]);
        if (k == 0) return -2;
        k = hart_unit_kpa(hd.pv_unit) / k;
        hd.lrv *= k; hd.urv *= k; hd.upper_limit *= k; hd.lower_limit *= k; hd.min_span *= k;
        hd.trim_raw[0] *= k; hd.trim_raw[1] *= k; hd.trim_value[0] *= k; hd.trim_value[1] *= k;
        hd.pv_unit = d[0];
        n = 1;
        break;
    case 45:
    case 46:
        if (n < 4) return -5;
        n = 4;
        break;
    case 47:
        if (n < 1) return -5;
        if (d[0] > 1) return -2;
        hd.transfer = d[0];
        n = 1;
        break;
    case 48:
        memset(r, 0, 6);
        return 6;
    case 50:
        r[0] = 0; r[1] = 250; r[2] = 250; r[3] = 250;
        return 4;
    case 59:
        if (n < 1) return -5;
        if (d[0] < 5 || d[0] > 20) return -2;
        hd.preambles = d[0];
        n = 1;
        break;
    case 80:
        r[0] = n > 0 ? d[0] : 0; r[1] = 3; r[2] = (unsigned char)hd.pv_unit;
        len = 3 + put_float(r + 3, hd.trimmed[0] ? hd.trim_value[0] : hd.lrv);
        return len + put_float(r + len, hd.trimmed[1] ? hd.trim_value[1] : hd.urv);
    case 82:
        if (n < 7) return -5;
        if (d[1] < 1 || d[1] > 2) return -2;
        hart_trim(d[1] - 1, get_float(d + 3));
        n = 7;
        break;
    case 83:
        hd.trimmed[0] = hd.trimmed[1] = 0;
        hd.config_changed = 1;
        return 0;
    case 134:
    case 135:
        if (n < 5) return -5;
        hart_trim(command - 134, get_float(d + 1));
        n = 5;
        break;
    default:
        return -64;
    }
    /* A write: the configuration changed, and the answer repeats the request's data. */
    hd.config_changed = 1;
    memcpy(r, d, (size_t)n);
    return n;
}

static void hart_send(struct port *p, const unsigned char *frame, int address_length, int code, const unsigned char *data, int n)
{
    unsigned char out[300];
    int len = 0;
    for (int i = 0; i < hd.preambles; i++)
        out[len++] = 0xFF;
    int start = len;
    out[len++] = (unsigned char)((frame[0] & 0x80) | 0x06);
    memcpy(out + len, frame + 1, (size_t)address_length);
    len += address_length;
    out[len++] = frame[1 + address_length];
    out[len++] = (unsigned char)(n + 2);
    out[len++] = (unsigned char)code;
    out[len++] = (unsigned char)((hd.config_changed ? 0x40 : 0) | (hd.fixed != 0 ? 0x08 : 0));
    memcpy(out + len, data, (size_t)n);
    len += n;
    unsigned char check = 0;
    for (int i = start; i < len; i++)
        check ^= out[i];
    out[len++] = check;
    send_all(p, out, (size_t)len);
}

/* Takes one request from the start of the input: preambles, delimiter, address, command, byte
 * count, data, check byte. Returns the bytes used, 0 while the frame is not whole. */
static int hart_frame(struct port *p)
{
    int i = 0;
    if (access("HART.absent", F_OK) == 0)
        return p->count;
    while (i < p->count && p->in[i] == 0xFF)
        i++;
    if (i == p->count)
        return i > 2 ? i - 2 : 0;
    if (i < 2 || (p->in[i] & 0x7F) != 0x02)
        return i + 1;
    const unsigned char *frame = p->in + i;
    int address_length = (frame[0] & 0x80) ? 5 : 1;
    int avail = p->count - i;
    if (avail < address_length + 3 || avail < address_length + 4 + frame[address_length + 2])
        return 0;
    int command = frame[1 + address_length], n = frame[2 + address_length];
    const unsigned char *data = frame + 3 + address_length;
    unsigned char check = 0;
    for (int k = 0; k < address_length + 3 + n; k++)
        check ^= frame[k];
    int used = i + address_length + 4 + n;
    if (check != data[n])
        return used;
    if (address_length == 1)
    {
        if ((frame[1] & 0x3F) != hd.address || command != 0)
            return used;
    }
    else if ((frame[1] & 0x3F) != (0x60 & 0x3F) || frame[2] != 0x01 || memcmp(frame + 3, hart_id, 3) != 0)
        return used;
    unsigned char reply[256];
    int len = hart_command(command, data, n, reply);
    if (len < 0)
        hart_send(p, frame, address_length, -len, reply, 0);
    else
        hart_send(p, frame, address_length, 0, reply, len);
    return used;
}
