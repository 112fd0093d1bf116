/* Stand-in for the path mapping that Windows does and Mono's MONO_IOMAP once did: the program
   builds its paths with backslashes, which this Mono takes as plain file-name characters.
   Preloaded into Mono (LD_PRELOAD=libiomap.so), it turns every '\' of a path handed to the C
   library calls that Mono, its helpers and libgdiplus make into '/', so the program's files and
   folders land where it means them. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <dirent.h>
#include <utime.h>
#include <unistd.h>
#include <sys/stat.h>
#include <sys/statfs.h>
#include <sys/statvfs.h>
#include <sys/time.h>

/* p with '/' for '\' (in buf), or p itself when it has no backslash. */
static const char *fix(const char *p, char *buf)
{
    if (!p || !strchr(p, '\\') || strlen(p) >= 4096) return p;
    char *q = buf;
    for (; *p; p++) *q++ = *p == '\\' ? '/' : *p;
    *q = 0;
    return buf;
}

#define REAL(name) static __typeof__(name) *real; if (!real) real = dlsym(RTLD_NEXT, #name); char b[4096], d[4096]; (void)d

int open(const char *p, int f, ...)
{
    va_list ap; va_start(ap, f); mode_t m = (f & (O_CREAT | O_TMPFILE)) ? va_arg(ap, mode_t) : 0; va_end(ap);
    REAL(open); return real(fix(p, b), f, m);
}
int open64(const char *p, int f, ...)
{
    va_list ap; va_start(ap, f); mode_t m = (f & (O_CREAT | O_TMPFILE)) ? va_arg(ap, mode_t) : 0; va_end(ap);
    REAL(open64); return real(fix(p, b), f, m);
}
int creat(const char *p, mode_t m) { REAL(creat); return real(fix(p, b), m); }
FILE *fopen(const char *p, const char *m) { REAL(fopen); return real(fix(p, b), m); }
FILE *fopen64(const char *p, const char *m) { REAL(fopen64); return real(fix(p, b), m); }
int stat(const char *p, struct stat *s) { REAL(stat); return real(fix(p, b), s); }
int lstat(const char *p, struct stat *s) { REAL(lstat); return real(fix(p, b), s); }
int fstatat(int fd, const char *p, struct stat *s, int f) { REAL(fstatat); return real(fd, fix(p, b), s, f); }
int access(const char *p, int m) { REAL(access); return real(fix(p, b), m); }
/* Mono sees a backslash path as one name, so the parents it would create first are made here. */
int mkdir(const char *p, mode_t m)
{
    REAL(mkdir);
    const char *f = fix(p, b);
    if (f != p)
        for (char *s = b + 1; (s = strchr(s, '/')); *s++ = '/') { *s = 0; real(b, m); }
    return real(f, m);
}
int rmdir(const char *p) { REAL(rmdir); return real(fix(p, b)); }
int unlink(const char *p) { REAL(unlink); return real(fix(p, b)); }
int remove(const char *p) { REAL(remove); return real(fix(p, b)); }
int chdir(const char *p) { REAL(chdir); return real(fix(p, b)); }
int chmod(const char *p, mode_t m) { REAL(chmod); return real(fix(p, b), m); }
int truncate(const char *p, off_t l) { REAL(truncate); return real(fix(p, b), l); }
DIR *opendir(const char *p) { REAL(opendir); return real(fix(p, b)); }
ssize_t readlink(const char *p, char *o, size_t n) { REAL(readlink); return real(fix(p, b), o, n); }
char *realpath(const char *p, char *o) { REAL(realpath); return real(fix(p, b), o); }
int statfs(const char *p, struct statfs *s) { REAL(statfs); return real(fix(p, b), s); }
int statvfs(const char *p, struct statvfs *s) { REAL(statvfs); return real(fix(p, b), s); }
int utime(const char *p, const struct utimbuf *t) { REAL(utime); return real(fix(p, b), t); }
int utimes(const char *p, const struct timeval t[2]) { REAL(utimes); return real(fix(p, b), t); }
int lutimes(const char *p, const struct timeval t[2]) { REAL(lutimes); return real(fix(p, b), t); }
int utimensat(int fd, const char *p, const struct timespec t[2], int f) { REAL(utimensat); return real(fd, fix(p, b), t, f); }
int rename(const char *p, const char *q) { REAL(rename); return real(fix(p, b), fix(q, d)); }
int link(const char *p, const char *q) { REAL(link); return real(fix(p, b), fix(q, d)); }
int symlink(const char *p, const char *q) { REAL(symlink); return real(fix(p, b), fix(q, d)); }
