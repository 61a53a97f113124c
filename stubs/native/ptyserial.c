/*
 * Stand-in helper, loaded with LD_PRELOAD, that lets Mono's SerialPort open a pseudo-terminal
 * (such as the pty socat makes for the serial sound level meter stand-in). A pty has no modem
 * lines, so the ioctls that read and set them (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) fail with
 * ENOTTY, and SerialPort.Open(), which always sets DTR, throws "Inappropriate ioctl for device".
 * For a pty this library answers those four from a per-descriptor copy of DTR and RTS, with CTS,
 * DSR and CD always on (the other end is always there). Every other ioctl, and these four on
 * devices that support them, go to the real ioctl unchanged.
 *   gcc -shared -fPIC -o libptyserial.so ptyserial.c -ldl
 *   LD_PRELOAD=/path/to/libptyserial.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

#define MAX_FDS 4096
#define ALWAYS_ON (TIOCM_CTS | TIOCM_DSR | TIOCM_CAR)

/* DTR and RTS as last set on each descriptor. */
static int lines[MAX_FDS];

/* Unix98 pty slaves (/dev/pts/N) have major device numbers 136 to 143. */
static int is_pty(int fd)
{
    struct stat st;
    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode)
        && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int saved_errno = errno;
    int result = real_ioctl(fd, request, arg);
    if (result != -1 || errno != ENOTTY || fd < 0 || fd >= MAX_FDS || !is_pty(fd))
        return result;

    int *bits = (int *)arg;
    switch (request)
    {
    case TIOCMGET:
        *bits = lines[fd] | ALWAYS_ON;
        break;
    case TIOCMSET:
        lines[fd] = *bits & (TIOCM_DTR | TIOCM_RTS);
        break;
    case TIOCMBIS:
        lines[fd] |= *bits & (TIOCM_DTR | TIOCM_RTS);
        break;
    case TIOCMBIC:
        lines[fd] &= ~*bits;
        break;
    default:
        return result;
    }
    errno = saved_errno;
    return 0;
}
