/* Host stand-in for kernel32.dll on Linux/X11: Sleep. (The exe's .config needs
   <dllmap dll="kernel32.dll" target="libkernel32.so"/>: Mono maps kernel32 to itself otherwise.) */
#include "host.h"

#include <time.h>

EXPORT void Sleep(uint32_t ms)
{
	struct timespec t = { ms / 1000, (long)(ms % 1000) * 1000000L };
	nanosleep(&t, NULL);
}
