/* Stand-in for IpcCommDll.dll, the device's message-queue library between the program (the
 * client, FieldbusIpcComm) and the fieldbus service (the server, FieldbusService.exe, here
 * service.c, which includes this file). A named channel is a pair of queues, one for each side;
 * here each queue is a Unix datagram socket in the abstract namespace, named after the channel
 * and the working folder (the program's, which the service it starts inherits), so two copies
 * of the program on one machine do not meet. A message is read whole, as a queue gives it.
 * Built by gcc into out/libIpcCommDll.so and mapped for Mono in VALBERA.exe.config; exports what
 * the program calls: IpcCreate, IpcClose, IpcRead, IpcWrite. Names arrive as UTF-16 (the imports'
 * CharSet.Unicode). Results: 0, or 1460 when a read times out (ERROR_TIMEOUT), or 2 when the
 * other side's queue does not exist. */
#define _GNU_SOURCE
#include <errno.h>
#include <poll.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <time.h>
#include <unistd.h>

#define IPC_TIMEOUT 1460
#define IPC_NO_QUEUE 2
#define IPC_MAX_MESSAGE 1024
#define IPC_CHANNELS 4

struct ipc_channel
{
    char name[64];
    int fd[2]; /* the queue each side reads: [0] the client's, [1] the server's */
};

static struct ipc_channel ipc_channels[IPC_CHANNELS];


static void ipc_name(const uint16_t *wide, char *name)
{
    int i = 0;
    for (; wide && wide[i] && i < 63; i++)
        name[i] = (char)(wide[i] < 128 ? wide[i] : '?');
    name[i] = 0;
}

static struct ipc_channel *ipc_find(const char *name, int create)
{
    struct ipc_channel *free_slot = NULL;
    for (int i = 0; i < IPC_CHANNELS; i++)
    {
        if (ipc_channels[i].name[0] && strcmp(ipc_channels[i].name, name) == 0)
            return &ipc_channels[i];
        if (!ipc_channels[i].name[0] && !free_slot)
            free_slot = &ipc_channels[i];
    }
    if (!create || !free_slot)
        return NULL;
    snprintf(free_slot->name, sizeof free_slot->name, "%s", name);
    free_slot->fd[0] = free_slot->fd[1] = -1;
    return free_slot;
}

/* The address of a side's queue: the channel's name, the side and a hash of the folder. */
static socklen_t ipc_address(const char *name, int side, struct sockaddr_un *address)
{
    char folder[4096] = "";
    if (!getcwd(folder, sizeof folder))
        folder[0] = 0;
    uint32_t hash = 2166136261u;
    for (const char *c = folder; *c; c++)
        hash = (hash ^ (unsigned char)*c) * 16777619u;
    memset(address, 0, sizeof *address);
    address->sun_family = AF_UNIX;
    int n = snprintf(address->sun_path + 1, sizeof address->sun_path - 1, "valbera-ipc/%s/%08x/%s", name, hash, side ? "server" : "client");
    return (socklen_t)(offsetof(struct sockaddr_un, sun_path) + 1 + n);
}

/* Opens the queue that the side (0 client, 1 server) reads. */
int IpcCreate(const uint16_t *wide_name, int side)
{
    char name[64];
    struct sockaddr_un address;
    ipc_name(wide_name, name);
    struct ipc_channel *channel = ipc_find(name, 1);
    if (!channel || side < 0 || side > 1)
        return 0;
    if (channel->fd[side] >= 0)
        return 1;
    int fd = socket(AF_UNIX, SOCK_DGRAM | SOCK_CLOEXEC, 0);
    socklen_t length = ipc_address(name, side, &address);
    if (fd < 0 || bind(fd, (struct sockaddr *)&address, length) != 0)
    {
        if (fd >= 0)
            close(fd);
        return 0;
    }
    channel->fd[side] = fd;
    return 1;
}

void IpcClose(const uint16_t *wide_name)
{
    char name[64];
    ipc_name(wide_name, name);
    struct ipc_channel *channel = ipc_find(name, 0);
    if (!channel)
        return;
    for (int side = 0; side < 2; side++)
        if (channel->fd[side] >= 0)
            close(channel->fd[side]);
    channel->name[0] = 0;
}

/* Takes the next message of the side's queue, waiting up to timeout ms. The buffer holds a
 * whole message (the callers give IPC_MAX_MESSAGE bytes). */
uint32_t IpcRead(const uint16_t *wide_name, int side, uint8_t *buffer, uint32_t *size, uint32_t timeout)
{
    char name[64];
    ipc_name(wide_name, name);
    struct ipc_channel *channel = ipc_find(name, 0);
    *size = 0;
    if (!channel || side < 0 || side > 1 || channel->fd[side] < 0)
        return IPC_NO_QUEUE;
    struct pollfd p = { channel->fd[side], POLLIN, 0 };
    int ready;
    while ((ready = poll(&p, 1, timeout > 0x7FFFFFFF ? -1 : (int)timeout)) < 0 && errno == EINTR)
        ;
    if (ready <= 0)
        return IPC_TIMEOUT;
    ssize_t n = recv(channel->fd[side], buffer, IPC_MAX_MESSAGE, 0);
    if (n < 0)
        return (uint32_t)errno;
    *size = (uint32_t)n;
    return 0;
}

/* Puts a message into the other side's queue. A queue that is not there yet (the service is
 * starting) is waited for up to 2 s. */
uint32_t IpcWrite(const uint16_t *wide_name, int side, const uint8_t *buffer, uint32_t size)
{
    char name[64];
    struct sockaddr_un address;
    ipc_name(wide_name, name);
    struct ipc_channel *channel = ipc_find(name, 0);
    if (!channel || side < 0 || side > 1 || channel->fd[side] < 0 || size > IPC_MAX_MESSAGE)
        return IPC_NO_QUEUE;
    socklen_t length = ipc_address(name, !side, &address);
    for (int tries = 0; tries < 100; tries++)
    {
        if (sendto(channel->fd[side], buffer, size, 0, (struct sockaddr *)&address, length) == (ssize_t)size)
            return 0;
        if (errno != ECONNREFUSED && errno != ENOENT && errno != EAGAIN)
            return (uint32_t)errno;
        struct timespec wait = { 0, 20 * 1000000L };
        nanosleep(&wait, NULL);
    }
    return IPC_NO_QUEUE;
}
