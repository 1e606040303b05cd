/* Stand-in for the state of the calibrator's temperature module TMS (COM4, TMCommands,
 * Temperature), included by modsim.c. It keeps the item of each side that the program's
 * commands set and answers with it:
 *   40 measure item (block: side 0 thermocouple / 1 resistance, item, flags),
 *   44 source item (block: side, item, mode, flags, value; the side then sources the value),
 *   42 live data: flags (bit 0 status byte, bits 3 and 4 the thermocouple and the resistance
 *      side source) | thermocouple item | resistance item | each side (measuring: value, raw
 *      value; sourcing: source type DC, slope stage, state and count, output, raw output) |
 *      cold end value, raw value [| status], floats big-endian (Temperature.LiveData).
 * The module sits at room temperature, 25 °C: the thermocouple gives 0 mV (its junction at the
 * cold end's temperature), the resistance side a Pt100's 109.73 ohm, the cold end 25 °C. Other
 * commands keep modsim's plain answer. */

static struct
{
    int item[2];
    int source[2];
    float value[2];
} tms;

/* One side's block: the measured value and raw value, or the sourced output. */
static int tms_side(int side, unsigned char *d)
{
    int len = 0;
    if (tms.source[side])
    {
        d[len++] = 0; /* DC */
        d[len++] = 0;
        d[len++] = 0;
        put32(d + len, 0);
        len += 4;
        len += put_float(d + len, tms.value[side]);
        len += put_float(d + len, tms.value[side]);
    }
    else
    {
        float value = side == 0 ? 0.0f : 109.73f;
        len += put_float(d + len, value);
        len += put_float(d + len, value);
    }
    return len;
}

static int tms_answer(struct port *p, int code, const unsigned char *block, int n, unsigned char *reply)
{
    (void)p;
    int len = 0, side = n > 0 && block[0] ? 1 : 0;
    switch (code)
    {
    case 40:
        if (n < 2)
            return -1;
        tms.item[side] = block[1];
        tms.source[side] = 0;
        return 0;
    case 44:
        if (n < 2)
            return -1;
        tms.item[side] = block[1];
        tms.source[side] = 1;
        tms.value[side] = n >= 8 ? get_float(block + 4) : 0;
        return 0;
    case LIVE_DATA:
        reply[len++] = (unsigned char)((n > 0 && (block[0] & 0x01) ? 0x01 : 0) | (tms.source[0] ? 0x08 : 0) | (tms.source[1] ? 0x10 : 0));
        reply[len++] = (unsigned char)tms.item[0];
        reply[len++] = (unsigned char)tms.item[1];
        len += tms_side(0, reply + len);
        len += tms_side(1, reply + len);
        len += put_float(reply + len, 25.0f);
        len += put_float(reply + len, 25.0f);
        if (n > 0 && (block[0] & 0x01))
            reply[len++] = 0;
        return len;
    default:
        return -1;
    }
}
