/* Stand-in for the calibrator's measurement modules at the far end of their ports. Each port
 * the program opens by name (COM2 the electric measure module, COM3 the electric source module,
 * COM4 the temperature module, I2C3 the AC/DC current module, COM5 and COM6 the external
 * pressure modules, or the fieldbus module of fieldbus.c on the one MODSIM_FIELDBUS names, COM1
 * the Bluetooth chip of ../ble/bgm111.c) becomes a pseudo-terminal, linked under that name in the folder given as the
 * first argument (the program's folder, where the port names land), so the program's own serial
 * code reaches it; further arguments choose ports (default: all). The program needs
 * libptyline.so preloaded for a pseudo-terminal to open as a serial port.
 *
 * The modules speak the frames the program's protocol classes write (071_SelreFenProtocols):
 * CPPI V2 modules answer the service queries (serial number, device type, firmware and hardware
 * version) with their name, every other command with status Ok and a block of zeros (a module
 * at rest: zero readings, no faults), and send that block as live data (code 42) at the interval
 * auto-upload asks for. A module that keeps state answers its own commands first (the port's
 * answer; electric.c: the EM and ES modules, the source wired to the measure input). The ASCII pressure modules answer version, serial number, range and
 * reading queries for a -100..200 kPa gauge module (0.05 %FS) at the pressure of its port (A
 * 12.5 kPa, B 2.5 kPa, so the differential module reads 10 kPa A-B), take every
 * write ("OK"), refuse other reads, and send "*P" burst lines while continuous output is on.
 * Every module also answers the firmware loader's frames (CSTLoaderV2) at any time, as a module
 * does after a reset: download parameters, erase, download into a 64 KB flash image, the sum of
 * a flash range, versions, baud rate, complete and exit.
 * Stops on SIGINT/SIGTERM and removes its links. */
#define _XOPEN_SOURCE 700
#define _DEFAULT_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define CPPI 0
#define ASCII 1
#define ZERO_BLOCK 64
#define LIVE_DATA 42

struct port
{
    const char *name;
    int kind;
    const char *model;
    const char *pressure; /* ASCII pressure modules: the reading, in kPa */
    int master, slave;
    char link[4096];
    unsigned char in[4096];
    int count;
    int address;
    long interval_ms;
    long next_ms;
    char hardware[16];
    char device_type[32];
    unsigned char flash[0x10000];
    /* The module's own commands, for a module that keeps state (NULL: the plain answers): fills
       reply with the block of its answer to a CPPI V2 command and returns its length, or -1
       for a command it leaves to the plain answers. Auto-upload sends its answer to code 42. */
    int (*answer)(struct port *p, int code, const unsigned char *block, int n, unsigned char *reply);
};

/* The modules with state: electric.c (EM and ES). */
static int em_answer(struct port *p, int code, const unsigned char *block, int n, unsigned char *reply);
static int es_answer(struct port *p, int code, const unsigned char *block, int n, unsigned char *reply);

static struct port ports[] = {
    { "COM2", CPPI, "EM", .answer = em_answer },
    { "COM3", CPPI, "ES", .answer = es_answer },
    { "COM4", CPPI, "TMS" },
    { "I2C3", CPPI, "ACM" },
    { "COM5", ASCII, "DPS", "12.5000" },
    { "COM6", ASCII, "DPS", "2.5000" },
    { "COM1", 2, "BGM111" }, /* the Bluetooth chip, ../ble/bgm111.c */
};
#define PORT_COUNT (int)(sizeof(ports) / sizeof(ports[0]))

static volatile sig_atomic_t stopping;

static void on_signal(int sig)
{
    (void)sig;
    stopping = 1;
}

static long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

static void send_all(struct port *p, const void *data, size_t n)
{
    const unsigned char *b = data;
    while (n > 0)
    {
        ssize_t w = write(p->master, b, n);
        if (w < 0)
        {
            /* A full line (nobody reading the port) drops what does not fit. */
            if (errno == EINTR)
                continue;
            return;
        }
        b += w;
        n -= (size_t)w;
    }
}

#include "../ble/bgm111.c"
#include "fieldbus.c"

/* CRC-16/MODBUS, as iCppiV2Telegram.Crc16. */
static unsigned short crc16(const unsigned char *d, int n)
{
    unsigned short crc = 0xFFFF;
    for (int i = 0; i < n; i++)
    {
        crc ^= d[i];
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 1) ? (unsigned short)((crc >> 1) ^ 0xA001) : (unsigned short)(crc >> 1);
    }
    return crc;
}

/* 0xA5 | address | code (2) | status | length (2) | block | CRC (2), big-endian. */
static void cppi_send(struct port *p, int code, const unsigned char *block, int n)
{
    unsigned char frame[9 + 256];
    frame[0] = 0xA5;
    frame[1] = (unsigned char)p->address;
    frame[2] = (unsigned char)(code >> 8);
    frame[3] = (unsigned char)code;
    frame[4] = 0;
    frame[5] = (unsigned char)(n >> 8);
    frame[6] = (unsigned char)n;
    memcpy(frame + 7, block, (size_t)n);
    unsigned short crc = crc16(frame, 7 + n);
    frame[7 + n] = (unsigned char)(crc >> 8);
    frame[8 + n] = (unsigned char)crc;
    send_all(p, frame, (size_t)(9 + n));
}

static void cppi_text(struct port *p, int code, const char *text)
{
    cppi_send(p, code, (const unsigned char *)text, (int)strlen(text));
}

static void cppi_command(struct port *p, int code, const unsigned char *block, int n)
{
    static const unsigned char zeros[ZERO_BLOCK];
    unsigned char reply[256];
    char text[64];
    int len = p->answer ? p->answer(p, code, block, n, reply) : -1;
    if (len >= 0)
    {
        cppi_send(p, code, reply, len);
        return;
    }
    switch (code)
    {
    case 0x0002:
        snprintf(text, sizeof text, "%s%s0001", p->model, p->name);
        cppi_text(p, code, text);
        break;
    case 0x0004:
        cppi_text(p, code, p->device_type[0] ? p->device_type : p->model);
        break;
    case 0x0005: /* the device type, NUL padded */
        memset(p->device_type, 0, sizeof p->device_type);
        memcpy(p->device_type, block, (size_t)(n < (int)sizeof p->device_type - 1 ? n : (int)sizeof p->device_type - 1));
        cppi_send(p, code, zeros, 0);
        break;
    case 0x0006:
        snprintf(text, sizeof text, "%s V1.0.0.0", p->model);
        cppi_text(p, code, text);
        break;
    case 0x0008:
        if (p->hardware[0])
            cppi_text(p, code, p->hardware);
        else
        {
            snprintf(text, sizeof text, "%s V1.0", p->model);
            cppi_text(p, code, text);
        }
        break;
    case 0x0009: /* the hardware version, NUL padded */
        memset(p->hardware, 0, sizeof p->hardware);
        memcpy(p->hardware, block, (size_t)(n < (int)sizeof p->hardware - 1 ? n : (int)sizeof p->hardware - 1));
        cppi_send(p, code, zeros, 0);
        break;
    case 240:
        snprintf(text, sizeof text, "%s-LOADER V1.0", p->model);
        cppi_text(p, code, text);
        break;
    case 30: /* auto-upload: enable flag first, the interval in ms in the last four bytes */
        p->interval_ms = 0;
        if (n >= 5 && block[0])
        {
            long ms = ((long)block[n - 4] << 24) | ((long)block[n - 3] << 16) | ((long)block[n - 2] << 8) | block[n - 1];
            p->interval_ms = ms > 0 ? ms : 1000;
            p->next_ms = now_ms() + p->interval_ms;
        }
        cppi_send(p, code, zeros, ZERO_BLOCK);
        break;
    default:
        cppi_send(p, code, zeros, ZERO_BLOCK);
        break;
    }
}

/* Takes one frame from the start of the input (a frame whose CRC is wrong gets no answer).
 * Returns the bytes used, 0 while the frame is not whole. */
static int cppi_frame(struct port *p)
{
    int n = (p->in[5] << 8) | p->in[6];
    if (n > (int)sizeof(p->in) - 9)
        return 1;
    if (p->count < 9 + n)
        return 0;
    unsigned short crc = (unsigned short)((p->in[7 + n] << 8) | p->in[8 + n]);
    if (crc == crc16(p->in, 7 + n))
    {
        p->address = p->in[1];
        cppi_command(p, (p->in[2] << 8) | p->in[3], p->in + 7, n);
    }
    return 9 + n;
}

static unsigned short byte_sum(const unsigned char *d, int n)
{
    unsigned short sum = 0;
    for (int i = 0; i < n; i++)
        sum = (unsigned short)(sum + d[i]);
    return sum;
}

static unsigned long be32(const unsigned char *d)
{
    return ((unsigned long)d[0] << 24) | ((unsigned long)d[1] << 16) | ((unsigned long)d[2] << 8) | d[3];
}

static void put16(unsigned char *d, unsigned v)
{
    d[0] = (unsigned char)(v >> 8);
    d[1] = (unsigned char)v;
}

static void put32(unsigned char *d, unsigned long v)
{
    put16(d, (unsigned)(v >> 16));
    put16(d + 2, (unsigned)v);
}

#include "electric.c"

/* 0x5A 0x5A | source | destination | code | length (2) | status | header sum (2) | data | data sum (2),
 * as CSTLoaderV2Telegram builds it; the reply goes back from the destination to the source. */
static void loader_send(struct port *p, const unsigned char *command, int status, const unsigned char *data, int n)
{
    unsigned char frame[12 + 64];
    frame[0] = frame[1] = 0x5A;
    frame[2] = command[3];
    frame[3] = command[2];
    frame[4] = command[4];
    put16(frame + 5, (unsigned)n);
    frame[7] = (unsigned char)status;
    put16(frame + 8, byte_sum(frame, 8));
    if (n > 0)
    {
        memcpy(frame + 10, data, (size_t)n);
        put16(frame + 10 + n, byte_sum(data, n));
    }
    send_all(p, frame, (size_t)(n > 0 ? 12 + n : 10));
}

static void loader_command(struct port *p, const unsigned char *frame, const unsigned char *data, int n)
{
    unsigned char reply[32];
    char text[64];
    switch (frame[4])
    {
    case 0x00: /* handshake */
    case 0x05: /* baud rate */
    case 0x0C: /* complete */
    case 0x0F: /* exit loader */
        loader_send(p, frame, 0, NULL, 0);
        break;
    case 0x01: /* download parameters: 128-byte packages, 200 ms each, erase 1000 ms */
        put16(reply, 128);
        put16(reply + 2, 200);
        put16(reply + 4, 1000);
        if (n >= 1 && data[0] == 0)
        {
            put32(reply + 6, 0x0000);  /* vector table at 0, 256 bytes, file offset 0 */
            put32(reply + 10, 0x100);
            put32(reply + 14, 0);
            put32(reply + 18, 0x1000); /* inner flash at 0x1000, up to 0xF000 bytes, file offset 0x100 */
            put32(reply + 22, 0xF000);
            put32(reply + 26, 0x100);
            loader_send(p, frame, 0, reply, 30);
        }
        else
            loader_send(p, frame, 1, NULL, 0);
        break;
    case 0x02:
        snprintf(text, sizeof text, "%s-LOADER V2.0", p->model);
        loader_send(p, frame, 0, (const unsigned char *)text, (int)strlen(text));
        break;
    case 0x03:
        snprintf(text, sizeof text, "%s V1.0.0.0", p->model);
        loader_send(p, frame, 0, (const unsigned char *)text, (int)strlen(text));
        break;
    case 0x04: /* 16-bit sum of a flash range: start (4), length (4) */
        if (n >= 8 && be32(data) + be32(data + 4) <= sizeof p->flash)
        {
            put16(reply, byte_sum(p->flash + be32(data), (int)be32(data + 4)));
            loader_send(p, frame, 0, reply, 2);
        }
        else
            loader_send(p, frame, 2, NULL, 0);
        break;
    case 0x0A: /* erase */
        memset(p->flash, 0xFF, sizeof p->flash);
        loader_send(p, frame, 0, NULL, 0);
        break;
    case 0x0B: /* download: address (4), data */
        if (n >= 4 && be32(data) + (unsigned long)(n - 4) <= sizeof p->flash)
        {
            memcpy(p->flash + be32(data), data + 4, (size_t)(n - 4));
            loader_send(p, frame, 0, NULL, 0);
        }
        else
            loader_send(p, frame, 2, NULL, 0);
        break;
    default:
        loader_send(p, frame, 1, NULL, 0);
        break;
    }
}

/* Takes one loader frame from the start of the input (wrong sums get no answer). Returns the
 * bytes used, 0 while the frame is not whole. */
static int loader_frame(struct port *p)
{
    if (p->count < 10)
        return 0;
    int n = (p->in[5] << 8) | p->in[6];
    int length = n > 0 ? 12 + n : 10;
    if (length > (int)sizeof(p->in))
        return 2;
    if (p->count < length)
        return 0;
    if (((p->in[8] << 8) | p->in[9]) == byte_sum(p->in, 8)
        && (n == 0 || ((p->in[10 + n] << 8) | p->in[11 + n]) == byte_sum(p->in + 10, n)))
        loader_command(p, p->in, p->in + 10, n);
    return length;
}

/* "[>]AA<text>" in; "AA!<data>" or "AA?<data>" out, CR LF ended. */
static void ascii_command(struct port *p, const char *line)
{
    char reply[256];
    const char *data = NULL;
    char text[64];
    unsigned int address;

    if (*line == '>')
        line++;
    if (strlen(line) < 3 || sscanf(line, "%2x", &address) != 1)
        return;
    line += 2;
    if (strcmp(line, "R:OVER::") == 0)
    {
        snprintf(text, sizeof text, "%s V1:0:0:0", p->model);
        data = text;
    }
    else if (strcmp(line, "R:OTYPE::") == 0 || strcmp(line, "R:OCODE::") == 0)
    {
        snprintf(text, sizeof text, "%s%s0001", p->model, p->name);
        data = text;
    }
    else if (strcmp(line, "R:ORAN::") == 0)
        data = "-100kPa:200kPa:G:3";
    else if (strcmp(line, "R:MRMD::") == 0)
    {
        snprintf(text, sizeof text, "%s:kPa", p->pressure);
        data = text;
    }
    else if (strncmp(line, "R:OTEMP", 7) == 0)
        data = "25.00";
    else if (strcmp(line, "W:OCONT:1") == 0)
    {
        p->interval_ms = 500;
        p->next_ms = now_ms() + p->interval_ms;
        data = "OK";
    }
    else if (strcmp(line, "W:OCONT:0") == 0)
    {
        p->interval_ms = 0;
        data = "OK";
    }
    else if (strncmp(line, "W:", 2) == 0)
        data = "OK";
    if (data)
        snprintf(reply, sizeof reply, "%02X!%s\r\n", address & 0xFF, data);
    else
        snprintf(reply, sizeof reply, "%02X?BAD CMD\r\n", address & 0xFF);
    send_all(p, reply, strlen(reply));
}

/* Takes one line from the start of the input. Returns the bytes used, 0 while no line end came. */
static int ascii_line(struct port *p)
{
    for (int i = 0; i < p->count; i++)
    {
        if (p->in[i] == '\r' || p->in[i] == '\n')
        {
            p->in[i] = 0;
            if (i > 0)
                ascii_command(p, (const char *)p->in);
            return i + 1;
        }
    }
    return p->count == (int)sizeof(p->in) ? p->count : 0;
}

/* Answers the whole frames and lines received so far: loader frames on every port, CPPI V2
 * frames or ASCII lines by the port's kind; bytes that start neither are dropped. */
static void receive(struct port *p)
{
    for (;;)
    {
        int used;
        if (p->count == 0)
            return;
        if (p->in[0] == 0x5A && (p->count == 1 || p->in[1] == 0x5A))
            used = p->count == 1 ? 0 : loader_frame(p);
        else if (p->kind == BGAPI)
            used = bgapi_frame(p);
        else if (p->kind == FIELDBUS)
            used = fieldbus_frame(p);
        else if (p->kind == ASCII)
            used = ascii_line(p);
        else if (p->in[0] == 0xA5)
            used = p->count < 9 ? 0 : cppi_frame(p);
        else
            used = 1;
        if (used == 0)
            return;
        memmove(p->in, p->in + used, (size_t)(p->count - used));
        p->count -= used;
    }
}

static void send_burst(struct port *p)
{
    static const unsigned char zeros[ZERO_BLOCK];
    unsigned char reply[256];
    int len;
    if (p->kind == CPPI && p->answer && (len = p->answer(p, LIVE_DATA, zeros, 1, reply)) >= 0)
        cppi_send(p, LIVE_DATA, reply, len);
    else if (p->kind == CPPI)
        cppi_send(p, LIVE_DATA, zeros, ZERO_BLOCK);
    else
    {
        char line[64];
        snprintf(line, sizeof line, "*P %s kPa\r\n", p->pressure);
        send_all(p, line, strlen(line));
    }
}

static int open_port(struct port *p, const char *dir)
{
    struct termios raw;
    p->master = posix_openpt(O_RDWR | O_NOCTTY);
    if (p->master < 0 || grantpt(p->master) != 0 || unlockpt(p->master) != 0)
        return -1;
    const char *slave = ptsname(p->master);
    /* The simulator keeps the far end open too, so the line stays up between the program's
       opens and closes. */
    p->slave = open(slave, O_RDWR | O_NOCTTY);
    if (p->slave < 0 || tcgetattr(p->slave, &raw) != 0)
        return -1;
    cfmakeraw(&raw);
    tcsetattr(p->slave, TCSANOW, &raw);
    fcntl(p->master, F_SETFL, fcntl(p->master, F_GETFL) | O_NONBLOCK);
    snprintf(p->link, sizeof p->link, "%s/%s", dir, p->name);
    unlink(p->link);
    if (symlink(slave, p->link) != 0)
        return -1;
    p->address = 1;
    return 0;
}

int main(int argc, char **argv)
{
    const char *dir = argc > 1 ? argv[1] : ".";
    struct pollfd fds[PORT_COUNT];
    struct port *open_ports[PORT_COUNT];
    int n = 0;

    signal(SIGINT, on_signal);
    signal(SIGTERM, on_signal);
    signal(SIGPIPE, SIG_IGN);
    fieldbus_place(getenv("MODSIM_FIELDBUS"));
    for (int i = 0; i < PORT_COUNT; i++)
    {
        int chosen = argc <= 2;
        for (int a = 2; a < argc; a++)
            chosen |= strcmp(argv[a], ports[i].name) == 0;
        if (!chosen)
            continue;
        if (open_port(&ports[i], dir) != 0)
        {
            fprintf(stderr, "modsim: %s: %s\n", ports[i].name, strerror(errno));
            continue;
        }
        printf("modsim: %s (%s) at %s\n", ports[i].name, ports[i].model, ports[i].link);
        fds[n].fd = ports[i].master;
        fds[n].events = POLLIN;
        open_ports[n++] = &ports[i];
        if (ports[i].kind == BGAPI)
            bgapi_boot(&ports[i]);
    }
    fflush(stdout);
    if (n == 0)
        return 1;

    while (!stopping)
    {
        if (poll(fds, (nfds_t)n, 10) < 0 && errno != EINTR)
            break;
        long now = now_ms();
        for (int i = 0; i < n; i++)
        {
            struct port *p = open_ports[i];
            if (fds[i].revents & POLLIN)
            {
                ssize_t r = read(p->master, p->in + p->count, sizeof(p->in) - (size_t)p->count);
                if (r > 0)
                {
                    p->count += (int)r;
                    receive(p);
                }
            }
            if (p->interval_ms > 0 && now >= p->next_ms)
            {
                send_burst(p);
                p->next_ms = now + p->interval_ms;
            }
        }
    }
    for (int i = 0; i < n; i++)
        unlink(open_ports[i]->link);
    return 0;
}
