/* Stand-in for the state of the calibrator's two electric modules, included by modsim.c: the
 * measure module EM (COM2, EMCommands, ElectricityM) and the source module ES (COM3, ESCommands,
 * ElectricityS). Each keeps what the program's commands set and answers with it:
 *   EM  40 measure item (block: item, flags; bit 5 falling edge, bit 6 loop power off),
 *       43 zero (1 takes the present reading as the zero, 0 cancels it),
 *       42 live data: request flags (bit 0 status byte, bit 1 raw value) | item | value
 *          [| raw value] [| status] | duty cycle, floats big-endian (ElectricM.LiveData);
 *   ES  40 source item (block: item, flags, value, amplitude, frequency, duty cycle),
 *       42 live data: request flags (bit 0 status byte) | item | value | source type | slope
 *          stage | slope state | slope count [| status] (ElectricS.LiveData).
 * The two are wired as a user wires the source terminals to the measure terminals: the EM
 * measures what the ES outputs, in the unit of its item (mA, mV, V, Hz); an item whose
 * quantity the ES does not output reads 0. Other commands keep modsim's plain answer. */

/* The EM's measure items (ElectricityM.ItemCodes). */
enum { EM_CURRENT = 0, EM_MILLIVOLT = 1, EM_HART = 2, EM_VOLTAGE = 3, EM_FREQUENCY = 4 };

/* What each command set, per module. */
static struct
{
    int item, flags;
    float zero;
} em;

static struct
{
    int item, flags;
    float value, amplitude, frequency, duty;
} es;

static float get_float(const unsigned char *d)
{
    unsigned long bits = be32(d);
    unsigned int u = (unsigned int)bits;
    float f;
    memcpy(&f, &u, sizeof f);
    return f;
}

static int put_float(unsigned char *d, float f)
{
    unsigned int u;
    memcpy(&u, &f, sizeof u);
    put32(d, u);
    return 4;
}

/* The ES output in volts, mA or Hz as its item has it (ESCurrentChannel 1, ESVoltageChannel 2,
 * ESMillVoltageChannel 5 in mV, ESSmallSpanVoltageChannel 6, ESFrequencyChannel 3/9/11,
 * ESPulseChannel 4/10/12 at its frequency);
 * quantity: 'A' current, 'V' voltage, 'F' frequency. */
static float es_output(char quantity)
{
    switch (es.item)
    {
    case 1:
        return quantity == 'A' ? es.value : 0;
    case 2:
    case 6:
        return quantity == 'V' ? es.value : 0;
    case 5:
        return quantity == 'V' ? es.value / 1000 : 0;
    case 3:
    case 9:
    case 11:
        return quantity == 'F' ? es.value : 0;
    case 4:
    case 10:
    case 12:
        return quantity == 'F' ? es.frequency : 0;
    default:
        return 0;
    }
}

/* What the EM's item reads of the wired source, before its zero. */
static float em_input(void)
{
    switch (em.item)
    {
    case EM_CURRENT:
    case EM_HART:
        return es_output('A');
    case EM_MILLIVOLT:
        return es_output('V') * 1000;
    case EM_VOLTAGE:
        return es_output('V');
    case EM_FREQUENCY:
        return es_output('F');
    default:
        return 0;
    }
}

static int em_answer(struct port *p, int code, const unsigned char *block, int n, unsigned char *reply)
{
    (void)p;
    int flags = n > 0 ? block[0] & 0x03 : 0, len = 0;
    float value = em_input();
    switch (code)
    {
    case 40:
        if (n < 2)
            return -1;
        if (block[0] != em.item)
            em.zero = 0;
        em.item = block[0];
        em.flags = block[1];
        return 0;
    case 43:
        em.zero = n > 0 && block[0] ? value : 0;
        return 0;
    case LIVE_DATA:
        reply[len++] = (unsigned char)flags;
        reply[len++] = (unsigned char)em.item;
        len += put_float(reply + len, value - em.zero);
        if (flags & 0x02)
            len += put_float(reply + len, value);
        if (flags & 0x01)
            reply[len++] = 0;
        len += put_float(reply + len, em.item == EM_FREQUENCY && value != 0 ? es.duty : 0);
        return len;
    default:
        return -1;
    }
}

static int es_answer(struct port *p, int code, const unsigned char *block, int n, unsigned char *reply)
{
    (void)p;
    int flags = n > 0 ? block[0] & 0x01 : 0, len = 0;
    switch (code)
    {
    case 40:
        if (n < 18)
            return -1;
        es.item = block[0];
        es.flags = block[1];
        es.value = get_float(block + 2);
        es.amplitude = get_float(block + 6);
        es.frequency = get_float(block + 10);
        es.duty = get_float(block + 14);
        return 0;
    case LIVE_DATA:
        reply[len++] = (unsigned char)flags;
        reply[len++] = (unsigned char)es.item;
        len += put_float(reply + len, es.value);
        memset(reply + len, 0, 7); /* a plain output: source type 0, no slope stage, state or count */
        len += 7;
        if (flags)
            reply[len++] = 0;
        return len;
    default:
        return -1;
    }
}
