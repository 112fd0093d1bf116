/* Stand-in for kernel32.dll (Windows), not the real library: only the per-thread last-error
   pair that src/TestFtpDll.cs calls. libwininet.so sets the same value through SetLastError. */
static __thread unsigned int last_error;

unsigned int SetLastError(unsigned int e) { last_error = e; return 0; }
unsigned int GetLastError(void) { return last_error; }
