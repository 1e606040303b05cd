/* Stand-in for the measurement modules' calibration memory, included by modsim.c (which calls
 * cal_cppi and cal_ascii before its own answers). A CPPI V2 module keeps one record per item in
 * each of its three areas, as the program's module commands write them (CalibrationData's
 * telegram layouts, the item first): the factory area (write 0x47, read 0x51, restore 0x4E), the
 * user area (0x48, 0x52, 0x4F) and the linear correction (0x49, 0x53, 0x4A). A read answers the
 * record as it was written, or a block of zeros (no data) for an item never written or restored.
 * An ASCII pressure module keeps the calibration date written to it (W:ODCAL / W:OFDCAL) and
 * answers it to R:ODCAL and R:OCDATE; its other calibration commands take modsim's "OK". */

#define CAL_AREAS 3
#define CAL_ITEMS 256
#define CAL_BLOCK 256

struct cal_record
{
    int length;
    unsigned char block[CAL_BLOCK];
};

static struct cal_record cal_records[PORT_COUNT][CAL_AREAS][CAL_ITEMS];
static char cal_dates[PORT_COUNT][64];

/* The area a calibration code writes (0), reads (1) or restores (2), or -1. */
static int cal_area(int code, int *action)
{
    static const int codes[CAL_AREAS][3] = { { 0x47, 0x51, 0x4E }, { 0x48, 0x52, 0x4F }, { 0x49, 0x53, 0x4A } };
    for (int area = 0; area < CAL_AREAS; area++)
        for (int a = 0; a < 3; a++)
            if (codes[area][a] == code)
            {
                *action = a;
                return area;
            }
    return -1;
}

/* Answers a calibration frame of a CPPI V2 module; 0 for any other code. */
static int cal_cppi(struct port *p, int code, const unsigned char *block, int n)
{
    static const unsigned char zeros[ZERO_BLOCK];
    int action;
    int area = cal_area(code, &action);
    if (area < 0 || n < 1)
        return 0;
    struct cal_record *r = &cal_records[p - ports][area][block[0]];
    if (action == 0)
    {
        r->length = n < CAL_BLOCK ? n : CAL_BLOCK;
        memcpy(r->block, block, (size_t)r->length);
        cppi_send(p, code, zeros, 0);
    }
    else if (action == 1)
    {
        if (r->length > 0)
            cppi_send(p, code, r->block, r->length);
        else
            cppi_send(p, code, zeros, ZERO_BLOCK);
    }
    else
    {
        r->length = 0;
        cppi_send(p, code, zeros, 0);
    }
    return 1;
}

/* The answer of an ASCII module to a calibration date line, or NULL for any other line. */
static const char *cal_ascii(struct port *p, const char *line)
{
    char *date = cal_dates[p - ports];
    if (strncmp(line, "W:ODCAL:", 8) == 0 || strncmp(line, "W:OFDCAL:", 9) == 0)
    {
        const char *value = strchr(line + 2, ':') + 1;
        size_t length = strcspn(value, ":");
        if (length >= sizeof cal_dates[0])
            length = sizeof cal_dates[0] - 1;
        memcpy(date, value, length);
        date[length] = 0;
        return "OK";
    }
    if (strncmp(line, "R:ODCAL", 7) == 0 || strncmp(line, "R:OCDATE", 8) == 0)
        return date[0] ? date : "0000000000";
    return NULL;
}
