/* Stand-in for FieldbusService.exe, the outside program that runs the FF H1 and PROFIBUS PA
 * stacks of the fieldbus communication module for the program, which starts it from
 * FieldbusService\ beside itself and talks to it through IpcCommDll.dll (ipccomm.c, included).
 * Built by gcc into out/FieldbusService/FieldbusService.exe.
 *
 * It answers the requests the program's FieldbusIpcApi and FieldbusIpcDrawMenu send: a header
 * (comm reference, primitive 0 request / 1 response, service, invoke id, data size, result)
 * followed by the request's structure, as those classes lay them out. The communication module
 * is the one on the serial port that COMMMODULE_INIT names (COM<n> in the working folder, which
 * the service shares with the program); the service asks it whether it is there with the same
 * online test the program's FleldbusCommands sends, before it opens, syncs, searches or connects,
 * and answers -4 (the module is off) when it does not answer. Behind the module sits one
 * simulated device per bus: an FF H1 pressure transmitter at node 23 and a PA one at address 5,
 * each with its identity, a process menu of values and a setup menu of parameters to read and
 * write (a write is checked against the parameter's access, type and limits, and a refused one
 * leaves the stack's last error, which the program asks for). It ends on the IPC close test
 * code, or when the program that started it has ended. */
#include "ipccomm.c"

#include <fcntl.h>
#include <stdlib.h>
#include <termios.h>

enum service_id
{
    IPC_TEST = 1, COMMMODULE_INIT = 2, COMMMODULE_RESET = 3, COMMMODULE_SYNC = 4,
    COMMMODULE_FF_CONFIG = 11, COMMMODULE_PA_CONFIG = 12,
    SEARCH_DEVICE = 13, GET_FF_DEVICE_ID_TAG = 14, GET_PA_DEVICE_ID_TAG = 15,
    CONNECT_DEVICE = 18, CLEAR_DEVICE = 19, CHECK_DEVICE_ONLINE = 20,
    GET_PARAM_VALUE = 21, SET_PARAM_VALUE_BY_NAME = 25, GET_PARAM_UNIT = 27,
    GET_FF_ERROR_CODE_INFO = 30, GET_PA_ERROR_CODE_INFO = 31,
    GET_PROCESS_ROOT_MENU = 34, GET_PROCESS_SUB_MENU_NUM = 35, GET_PROCESS_SUB_MENU_ARRAY = 36,
    GET_SETUP_ROOT_MENU = 37, GET_SETUP_SUB_MENU_NUM = 38, GET_SETUP_SUB_MENU_ARRAY = 39,
    GET_SETUPMENU_SUBMENU_NUM = 40, GET_SETUPMENU_SUBMENU_ARRAY = 41,
    GET_PARAM_INFO = 42, GET_PARAM_SUBPARAM_NUM = 43, GET_PARAM_SUBPARAM_ENUM_ARRAY = 44,
    GET_PARENT_PARAM_NAME = 48,
};

#define IPC_CLOSE 165
#define MODULE_OFF -4
#define FF_FMS_ERROR 771 /* with the stack's last error record */
#define PA_REFUSED 1     /* with the stack's last error record */

/* FFParmCode, FFAccessCode, FFStoreCode, MenuCode */
enum { P_UINT8 = 1, P_UINT16 = 2, P_STRING = 4, P_FLOAT = 5, P_ENUM = 7, P_VALUE_STATUS = 10 };
enum { READ_ONLY = 0, READ_WRITE = 2 };
enum { NON_VOLATILE = 0, DYNAMIC = 1, STATIC = 2 };
enum { MENU = 0, PARAM = 1 };

#pragma pack(push, 1)
struct header
{
    uint8_t comm_ref, primitive, service, invoke;
    int16_t size, result;
};
#pragma pack(pop)

/* The request and reply structures, laid out as the program marshals them (natural alignment). */
struct search_reply { uint8_t count; uint8_t list[31]; };
struct ff_info { char id[32], tag[32]; };
struct pa_info { char id[16]; uint16_t manufacturer, ident; };
struct connect_request { int32_t bus; uint8_t address, load_default; };
struct param_request { int32_t bus; uint8_t address; char name[32]; };
struct set_request { int32_t bus; uint8_t address, sub_index; uint16_t index; char name[32], value[32]; };
struct get_param_request { uint8_t address, param_offset; uint16_t enum_offset; int32_t count; char name[32]; };
struct menu_request { uint8_t address, count; uint16_t offset; };
struct submenu_request { uint8_t address, count; uint16_t menu, offset; };
struct menu_record { char name[32]; int32_t code; };
struct param_record { char name[32], label[32], unit[32]; uint16_t index, size; int32_t code, access, store; };
struct enum_record { char label[32]; uint32_t lower, upper; };
struct ff_error { int16_t code; uint16_t info, detail; char text[32]; };
struct pa_error { uint16_t status; uint8_t decode, code1; };

struct param
{
    const char *name, *label, *unit;
    int unit_code, code, access, store, size;
    double low, high;
    const char *const *choices; /* an enumeration's labels, for the values 1, 2, ... */
    char value[33];
};

struct menu
{
    const char *name;
    const char *const *entries; /* parameter names; NULL: a menu of its own */
};

struct device
{
    int bus; /* 0 FF H1, 1 PROFIBUS PA */
    uint8_t address;
    const char *id, *tag;
    uint16_t manufacturer, ident;
    const char *process_root, *setup_root;
    const char *const *process;
    const struct menu *setup;
    int setup_count;
    struct param *params;
    int param_count;
    int connected;
};

static const char *const linearization[] = { "Direct", "Indirect", "Indirect Sq Root", NULL };
static const char *const ident_selector[] = { "Profile", "Manufacturer", NULL };

static struct param ff_params[] = {
    { "AI_OUT", "Output", "kPa", 1133, P_VALUE_STATUS, READ_ONLY, DYNAMIC, 5, 0, 0, NULL, "12.5" },
    { "TB_PRIMARY_VALUE", "Primary Value", "kPa", 1133, P_VALUE_STATUS, READ_ONLY, DYNAMIC, 5, 0, 0, NULL, "12.5" },
    { "TB_SECONDARY_VALUE", "Sensor Temperature", "\xC2\xB0" "C", 1001, P_VALUE_STATUS, READ_ONLY, DYNAMIC, 5, 0, 0, NULL, "24.1" },
    { "RB_TAG_DESC", "Tag Description", "", 0, P_STRING, READ_WRITE, STATIC, 32, 0, 0, NULL, "FEED LINE" },
    { "RB_DEV_TYPE", "Device Type", "", 0, P_UINT16, READ_ONLY, STATIC, 2, 0, 0, NULL, "3" },
    { "RB_DEV_REV", "Device Revision", "", 0, P_UINT8, READ_ONLY, STATIC, 1, 0, 0, NULL, "1" },
    { "AI_PV_FTIME", "Damping", "s", 1054, P_FLOAT, READ_WRITE, STATIC, 4, 0, 32, NULL, "0.4" },
    { "AI_L_TYPE", "Linearization", "", 0, P_ENUM, READ_WRITE, STATIC, 1, 0, 0, linearization, "1" },
};
static const char *const ff_process[] = { "AI_OUT", "TB_PRIMARY_VALUE", "TB_SECONDARY_VALUE", NULL };
static const char *const ff_device_info[] = { "RB_TAG_DESC", "RB_DEV_TYPE", "RB_DEV_REV", NULL };
static const char *const ff_ai_config[] = { "AI_PV_FTIME", "AI_L_TYPE", NULL };
static const struct menu ff_setup[] = { { "DEVICE_INFO", ff_device_info }, { "AI_CONFIGURATION", ff_ai_config } };

static struct param pa_params[] = {
    { "AI_OUT", "Output", "kPa", 1133, P_VALUE_STATUS, READ_ONLY, DYNAMIC, 5, 0, 0, NULL, "101.3" },
    { "TB_PRIMARY_VALUE", "Primary Value", "kPa", 1133, P_VALUE_STATUS, READ_ONLY, DYNAMIC, 5, 0, 0, NULL, "101.3" },
    { "PHYS_TAG_DESC", "Tag Description", "", 0, P_STRING, READ_WRITE, STATIC, 32, 0, 0, NULL, "TANK 2" },
    { "PB_IDENT_NUMBER_SELECTOR", "Ident Number Selector", "", 0, P_ENUM, READ_WRITE, STATIC, 1, 0, 0, ident_selector, "2" },
    { "AI_PV_FTIME", "Damping", "s", 1054, P_FLOAT, READ_WRITE, STATIC, 4, 0, 60, NULL, "1" },
};
static const char *const pa_process[] = { "AI_OUT", "TB_PRIMARY_VALUE", NULL };
static const char *const pa_device_info[] = { "PHYS_TAG_DESC", "PB_IDENT_NUMBER_SELECTOR", NULL };
static const char *const pa_ai_config[] = { "AI_PV_FTIME", NULL };
static const struct menu pa_setup[] = { { "DEVICE_INFO", pa_device_info }, { "AI_CONFIGURATION", pa_ai_config } };

static struct device devices[] = {
    { 0, 23, "0001050003-PT-000123", "PT-101", 0x105, 3, "PROCESS", "SETUP", ff_process, ff_setup, 2,
      ff_params, (int)(sizeof ff_params / sizeof ff_params[0]), 0 },
    { 1, 5, "PA PRESSURE", "", 0x1A, 0x0B25, "PROCESS", "SETUP", pa_process, pa_setup, 2,
      pa_params, (int)(sizeof pa_params / sizeof pa_params[0]), 0 },
};

static int current_bus;
static int port = -1;
static struct ff_error last_ff_error;
static struct pa_error last_pa_error;
static const uint16_t channel_name[] = { 'I', 'P', 'C', '_', 'F', 'I', 'E', 'L', 'D', 'B', 'U', 'S', 0 };

/* Copies text into a fixed field padded with spaces, as the stacks give names and tags (the
 * program trims them). */
static void fixed(char *field, int size, const char *text)
{
    int n = (int)strlen(text);
    memset(field, ' ', (size_t)size);
    memcpy(field, text, (size_t)(n < size ? n : size));
}

/* A name from a request's fixed field, up to its first NUL or space. */
static void field_text(char *text, const char *field, int size)
{
    int n = 0;
    while (n < size && field[n] && field[n] != ' ')
        n++;
    memcpy(text, field, (size_t)n);
    text[n] = 0;
}

/* The module's online test (the bytes the program's FleldbusCommands sends): it answers with a
 * 12-byte frame. */
static int module_answers(void)
{
    static const unsigned char test[] = { 5, 4, 8, 0, 2, 0, 0, 0x10 };
    unsigned char reply[64];
    if (port < 0)
        return 0;
    tcflush(port, TCIFLUSH);
    if (write(port, test, sizeof test) != (ssize_t)sizeof test)
        return 0;
    int got = 0;
    while (got < 12)
    {
        struct pollfd p = { port, POLLIN, 0 };
        if (poll(&p, 1, 500) <= 0)
            break;
        ssize_t r = read(port, reply + got, sizeof reply - (size_t)got);
        if (r <= 0)
            break;
        got += (int)r;
    }
    return got == 12;
}

static int open_module(int number)
{
    char path[32];
    struct termios raw;
    if (port >= 0)
        close(port);
    snprintf(path, sizeof path, "COM%d", number);
    port = open(path, O_RDWR | O_NOCTTY | O_CLOEXEC);
    if (port < 0)
        return 0;
    if (tcgetattr(port, &raw) == 0)
    {
        cfmakeraw(&raw);
        tcsetattr(port, TCSANOW, &raw);
    }
    return module_answers();
}

static struct device *find_device(int bus, int address)
{
    for (int i = 0; i < (int)(sizeof devices / sizeof devices[0]); i++)
        if (devices[i].bus == bus && devices[i].address == address)
            return &devices[i];
    return NULL;
}

/* The connected device at an address of the bus in use (its menus and parameters are known
 * once it is connected). */
static struct device *connected_device(int address)
{
    struct device *d = find_device(current_bus, address);
    return d && d->connected ? d : NULL;
}

static struct param *find_param(struct device *d, const char *field)
{
    char name[33];
    field_text(name, field, 32);
    for (int i = 0; d && i < d->param_count; i++)
        if (strcmp(d->params[i].name, name) == 0)
            return &d->params[i];
    return NULL;
}

static int choice_count(const struct param *p)
{
    int n = 0;
    while (p->choices && p->choices[n])
        n++;
    return n;
}

/* The value as the stack reports it: a value with status as "status,value" on FF and
 * "value,status byte" on PA, other values as text. */
static int format_value(const struct device *d, const struct param *p, char *out)
{
    if (p->code == P_VALUE_STATUS)
        return d->bus == 0 ? sprintf(out, "Good,%s", p->value) : sprintf(out, "%s,128", p->value);
    return sprintf(out, "%s", p->value);
}

/* Writes a value, or gives the reason the device refuses it: 1 a bad value, 2 out of limits,
 * 5 a parameter that cannot be written (FF's error details). */
static int write_value(struct param *p, const char *field)
{
    char text[33], *end;
    memcpy(text, field, 32);
    text[32] = 0;
    if (p->access == READ_ONLY)
        return 5;
    if (p->code == P_STRING)
    {
        int n = (int)strlen(text);
        while (n > 0 && text[n - 1] == ' ')
            text[--n] = 0;
        snprintf(p->value, sizeof p->value, "%s", text);
        return 0;
    }
    double v = strtod(text, &end);
    if (end == text || *end)
        return 1;
    if (p->code == P_ENUM)
    {
        if (v != (int)v || v < 1 || v > choice_count(p))
            return 2;
        snprintf(p->value, sizeof p->value, "%d", (int)v);
        return 0;
    }
    if (v < p->low || v > p->high)
        return 2;
    snprintf(p->value, sizeof p->value, "%g", v);
    return 0;
}

static void put_menu(struct menu_record *r, const char *name, int code)
{
    fixed(r->name, 32, name);
    r->code = code;
}

static int count_entries(const char *const *entries)
{
    int n = 0;
    while (entries[n])
        n++;
    return n;
}

/* Answers one request; returns the reply's data size and sets its result. */
static int answer(const struct header *h, const unsigned char *data, int size, unsigned char *out, int16_t *result)
{
    struct device *d;
    struct param *p;
    int n = 0;
    *result = 0;
    switch (h->service)
    {
    case IPC_TEST:
    case COMMMODULE_RESET:
    case CLEAR_DEVICE:
        for (int i = 0; h->service == CLEAR_DEVICE && i < (int)(sizeof devices / sizeof devices[0]); i++)
            if (size >= 1 && (data[0] == 255 || data[0] == devices[i].address))
                devices[i].connected = 0;
        return 0;
    case COMMMODULE_INIT:
        *result = size >= 1 && open_module(data[0]) ? 0 : MODULE_OFF;
        return 0;
    case COMMMODULE_SYNC:
        *result = module_answers() ? 0 : MODULE_OFF;
        return 0;
    case COMMMODULE_FF_CONFIG:
    case COMMMODULE_PA_CONFIG:
        current_bus = h->service == COMMMODULE_PA_CONFIG;
        return 0;
    case SEARCH_DEVICE:
    {
        struct search_reply *r = (struct search_reply *)out;
        if (!module_answers())
        {
            *result = MODULE_OFF;
            return 0;
        }
        int bus = size >= 4 ? *(const int32_t *)data : current_bus;
        memset(r, 0, sizeof *r);
        for (int i = 0; i < (int)(sizeof devices / sizeof devices[0]); i++)
            if (devices[i].bus == bus)
                r->list[r->count++] = devices[i].address;
        return (int)sizeof *r;
    }
    case GET_FF_DEVICE_ID_TAG:
        if (size < 1 || !(d = find_device(0, data[0])))
            break;
        fixed(((struct ff_info *)out)->id, 32, d->id);
        fixed(((struct ff_info *)out)->tag, 32, d->tag);
        return (int)sizeof(struct ff_info);
    case GET_PA_DEVICE_ID_TAG:
    {
        struct pa_info *r = (struct pa_info *)out;
        if (size < 1 || !(d = find_device(1, data[0])))
            break;
        memset(r, 0, sizeof *r);
        memcpy(r->id, d->id, strlen(d->id) < 16 ? strlen(d->id) : 16);
        r->manufacturer = d->manufacturer;
        r->ident = d->ident;
        return (int)sizeof *r;
    }
    case CONNECT_DEVICE:
    case CHECK_DEVICE_ONLINE:
    {
        const struct connect_request *q = (const struct connect_request *)data;
        if (size < 5 || !(d = find_device(q->bus, q->address)))
            break;
        if (h->service == CONNECT_DEVICE)
        {
            if (!module_answers())
            {
                *result = MODULE_OFF;
                return 0;
            }
            current_bus = d->bus;
            d->connected = 1;
        }
        return 0;
    }
    case GET_PARAM_VALUE:
    case GET_PARAM_UNIT:
    case SET_PARAM_VALUE_BY_NAME:
    {
        const struct param_request *q = (const struct param_request *)data;
        const struct set_request *w = (const struct set_request *)data;
        int writing = h->service == SET_PARAM_VALUE_BY_NAME;
        if (size < (int)(writing ? sizeof *w : sizeof *q) || !(d = connected_device(q->address))
            || !(p = find_param(d, writing ? w->name : q->name)))
            break;
        if (h->service == GET_PARAM_VALUE)
            return format_value(d, p, (char *)out);
        if (h->service == GET_PARAM_UNIT)
            return d->bus == 0 ? sprintf((char *)out, "%s,%d", p->unit, p->unit_code) : sprintf((char *)out, "%d", p->unit_code);
        int reason = write_value(p, w->value);
        if (reason)
        {
            /* FF: an FMS service error, assembled in the application layer, with the detail;
               PA: a DP/V1 error, decoded as a status, with its code. */
            last_ff_error = (struct ff_error) { FF_FMS_ERROR, 1, (uint16_t)reason, { 0 } };
            last_pa_error = (struct pa_error) { 0, 0x80, reason == 5 ? 0xB6 : 0xB7 };
            *result = d->bus == 0 ? FF_FMS_ERROR : PA_REFUSED;
        }
        return 0;
    }
    case GET_FF_ERROR_CODE_INFO:
        memcpy(out, &last_ff_error, sizeof last_ff_error);
        return (int)sizeof last_ff_error;
    case GET_PA_ERROR_CODE_INFO:
        memcpy(out, &last_pa_error, sizeof last_pa_error);
        return (int)sizeof last_pa_error;
    case GET_PROCESS_ROOT_MENU:
    case GET_SETUP_ROOT_MENU:
        if (size < 1 || !(d = connected_device(data[0])))
            break;
        put_menu((struct menu_record *)out, h->service == GET_SETUP_ROOT_MENU ? d->setup_root : d->process_root, MENU);
        return (int)sizeof(struct menu_record);
    case GET_PROCESS_SUB_MENU_NUM:
    case GET_SETUP_SUB_MENU_NUM:
        if (size < 1 || !(d = connected_device(data[0])))
            break;
        *result = (int16_t)(h->service == GET_SETUP_SUB_MENU_NUM ? d->setup_count : count_entries(d->process));
        return 0;
    case GET_PROCESS_SUB_MENU_ARRAY:
    case GET_SETUP_SUB_MENU_ARRAY:
    {
        const struct menu_request *q = (const struct menu_request *)data;
        if (size < (int)sizeof *q || !(d = connected_device(q->address)))
            break;
        int total = h->service == GET_SETUP_SUB_MENU_ARRAY ? d->setup_count : count_entries(d->process);
        for (; n < q->count && q->offset + n < total; n++)
        {
            if (h->service == GET_SETUP_SUB_MENU_ARRAY)
                put_menu((struct menu_record *)out + n, d->setup[q->offset + n].name, MENU);
            else
                put_menu((struct menu_record *)out + n, d->process[q->offset + n], PARAM);
        }
        return n * (int)sizeof(struct menu_record);
    }
    case GET_SETUPMENU_SUBMENU_NUM:
    case GET_SETUPMENU_SUBMENU_ARRAY:
    {
        const struct submenu_request *q = (const struct submenu_request *)data;
        int menu = h->service == GET_SETUPMENU_SUBMENU_NUM ? ((const struct menu_request *)data)->offset : q->menu;
        if (size < (int)sizeof(struct menu_request) || !(d = connected_device(data[0])) || menu >= d->setup_count)
            break;
        const char *const *entries = d->setup[menu].entries;
        if (h->service == GET_SETUPMENU_SUBMENU_NUM)
        {
            *result = (int16_t)count_entries(entries);
            return 0;
        }
        for (; size >= (int)sizeof *q && n < q->count && q->offset + n < count_entries(entries); n++)
            put_menu((struct menu_record *)out + n, entries[q->offset + n], PARAM);
        return n * (int)sizeof(struct menu_record);
    }
    case GET_PARAM_INFO:
    case GET_PARAM_SUBPARAM_NUM:
    case GET_PARAM_SUBPARAM_ENUM_ARRAY:
    {
        const struct get_param_request *q = (const struct get_param_request *)data;
        if (size < (int)sizeof *q || !(d = connected_device(q->address)) || !(p = find_param(d, q->name)))
            break;
        if (h->service == GET_PARAM_INFO)
        {
            struct param_record *r = (struct param_record *)out;
            fixed(r->name, 32, p->name);
            fixed(r->label, 32, p->label);
            fixed(r->unit, 32, p->unit);
            r->index = (uint16_t)(p - d->params + 1);
            r->size = (uint16_t)p->size;
            r->code = p->code;
            r->access = p->access;
            r->store = p->store;
            return (int)sizeof *r;
        }
        if (h->service == GET_PARAM_SUBPARAM_NUM)
        {
            *result = (int16_t)choice_count(p);
            return 0;
        }
        for (; n < q->count && q->enum_offset + n < choice_count(p); n++)
        {
            struct enum_record *r = (struct enum_record *)out + n;
            fixed(r->label, 32, p->choices[q->enum_offset + n]);
            r->lower = r->upper = (uint32_t)(q->enum_offset + n + 1);
        }
        return n * (int)sizeof(struct enum_record);
    }
    case GET_PARENT_PARAM_NAME:
        return 0;
    }
    *result = -1;
    return 0;
}

int main(void)
{
    unsigned char request[IPC_MAX_MESSAGE], reply[IPC_MAX_MESSAGE];
    uint32_t size;
    pid_t program = getppid();
    if (!IpcCreate(channel_name, 1))
        return 1;
    while (getppid() == program)
    {
        if (IpcRead(channel_name, 1, request, &size, 1000) != 0 || size < sizeof(struct header))
            continue;
        struct header h;
        memcpy(&h, request, sizeof h);
        int data = (int)size - (int)sizeof h;
        int16_t result;
        int n = answer(&h, request + sizeof h, h.size < data ? h.size : data, reply + sizeof h, &result);
        h.primitive = 1;
        h.size = (int16_t)n;
        h.result = result;
        memcpy(reply, &h, sizeof h);
        IpcWrite(channel_name, 1, reply, (uint32_t)(sizeof h + (size_t)n));
        if (h.service == IPC_TEST && h.comm_ref == IPC_CLOSE)
            break;
    }
    IpcClose(channel_name);
    return 0;
}
