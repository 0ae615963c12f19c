/*
 * Stand-in shim for the device stand-in, not part of the driver: an LD_PRELOAD library that lets
 * Mono's SerialPort open a pseudo-terminal. A pseudo-terminal has no modem lines, so the kernel
 * answers the modem-line ioctls with ENOTTY and SerialPort.Open fails; here those calls succeed,
 * and TIOCMGET reports the lines a connected peer would raise.
 *
 * Build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int result;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...)) dlsym(RTLD_NEXT, "ioctl");

	result = real_ioctl(fd, request, arg);
	if (result == -1 && (errno == ENOTTY || errno == EINVAL) &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *) arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CAR;
		errno = 0;
		return 0;
	}
	return result;
}
