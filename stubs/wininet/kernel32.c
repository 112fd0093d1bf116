/* Stand-in for kernel32.dll (Windows), not the real library: only the per-thread last-error
   pair that src/TestFtpDll.cs calls. libwininet.so sets the same value through SetLastError;
   it goes to errno too, where Mono reads the last error of a SetLastError = true import. */
#include <errno.h>

static __thread unsigned int last_error;

unsigned int SetLastError(unsigned int e) { last_error = e; errno = (int)e; return 0; }
unsigned int GetLastError(void) { return last_error; }
