/* Stand-in for the modem-control lines of the serial ports the module simulator (modsim.c)
 * hands the program: those ports are pseudo-terminals, which have no DTR/RTS/CTS lines, and
 * Linux refuses the modem-control ioctls on them (ENOTTY), which Mono's serial port takes as a
 * failed open. Preloaded into the program (LD_PRELOAD=out/libptyline.so), it answers those
 * requests on a terminal that refuses them as a line would whose far end is always ready:
 * CTS, DSR and carrier up, DTR/RTS changes taken. Every other call is passed on unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*next)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!next)
        next = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = next(fd, request, arg);
    if (result == -1 && errno == ENOTTY && isatty(fd))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = TIOCM_CTS | TIOCM_DSR | TIOCM_CAR | TIOCM_DTR | TIOCM_RTS;
            return 0;
        }
        if (request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
            return 0;
    }
    return result;
}
