/* modemlines.c - LD_PRELOAD shim for running the program against the printer stand-in (printer.py).
 *
 * Mono's System.IO.Ports.SerialPort sets the DTR and RTS modem lines with ioctl (TIOCMBIS,
 * TIOCMBIC, TIOCMSET, TIOCMGET). The stand-in's pseudo-terminal refuses these with ENOTTY
 * ("Inappropriate ioctl for device"), so SerialPort.Open fails. This wrapper calls the real ioctl
 * and, only when one of those modem-line requests fails with ENOTTY, reports success instead
 * (TIOCMGET then reads all lines as 0). Every other call is passed through unchanged.
 *
 * Build: gcc -shared -fPIC -o stubs/printer/modemlines.so stubs/printer/modemlines.c -ldl
 * Use:   LD_PRELOAD=$PWD/stubs/printer/modemlines.so mono <program>.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return rc;
}
