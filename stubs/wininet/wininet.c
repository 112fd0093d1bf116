/* Stand-in for wininet.dll (Windows Internet library), not the real library: only the calls that
   src/TestFtpDll.cs's wrappers make in the "ftp" data mode (open, connect and log in, change
   directory, binary download, connected state, last response text, closing a handle), done for
   real over FTP with libcurl. Failures set the last error (libkernel32.so) to the WinINet code;
   a server's refusal gives 12003, and InternetGetLastResponseInfo then gives its reply line and
   code (e.g. 550).
   Strings arrive as UTF-8 (Mono's CharSet.Auto on Linux). Every call is a fresh FTP login, and
   paths are relative to the login folder. */
#include <stdio.h>
#include <string.h>
#include <stdlib.h>
#include <curl/curl.h>

unsigned int SetLastError(unsigned int e);

typedef struct { char agent[256]; } Session;
typedef struct { char url[600], user[256], pass[256], dir[2048]; int passive; } Conn;

static __thread char resp[512];
static __thread unsigned int respcode;

static int keepreply(CURL *h, curl_infotype t, char *d, size_t n, void *buf)
{
    if (t == CURLINFO_HEADER_IN) {
        if (n > 511) n = 511;
        memcpy(buf, d, n);
        ((char *)buf)[n] = 0;
        ((char *)buf)[strcspn(buf, "\r\n")] = 0;
    }
    return 0;
}

/* One FTP request on c for path (a folder ending in "/" is only entered); out receives a file. */
static int run(Conn *c, const char *path, FILE *out)
{
    char url[3000], reply[512] = "";
    long code = 0;
    CURL *h = curl_easy_init();
    snprintf(url, sizeof url, "%s/%s", c->url, path);
    curl_easy_setopt(h, CURLOPT_URL, url);
    curl_easy_setopt(h, CURLOPT_USERNAME, c->user);
    curl_easy_setopt(h, CURLOPT_PASSWORD, c->pass);
    curl_easy_setopt(h, CURLOPT_CONNECTTIMEOUT, 30L);
    if (!c->passive) curl_easy_setopt(h, CURLOPT_FTPPORT, "-");
    curl_easy_setopt(h, CURLOPT_VERBOSE, 1L);
    curl_easy_setopt(h, CURLOPT_DEBUGFUNCTION, keepreply);
    curl_easy_setopt(h, CURLOPT_DEBUGDATA, reply);
    if (out) curl_easy_setopt(h, CURLOPT_WRITEDATA, out);
    else curl_easy_setopt(h, CURLOPT_NOBODY, 1L);
    CURLcode r = curl_easy_perform(h);
    curl_easy_getinfo(h, CURLINFO_RESPONSE_CODE, &code);
    strcpy(resp, reply);
    respcode = code;
    curl_easy_cleanup(h);
    SetLastError(r == CURLE_OK ? 0 : r == CURLE_COULDNT_RESOLVE_HOST ? 12007
                 : r == CURLE_COULDNT_CONNECT ? 12029 : r == CURLE_OPERATION_TIMEDOUT ? 12002 : 12003);
    return r == CURLE_OK;
}

void *InternetOpen(const char *agent, unsigned int access, const char *proxy, const char *bypass, unsigned int flags)
{
    Session *s = calloc(1, sizeof *s);
    curl_global_init(CURL_GLOBAL_DEFAULT);
    snprintf(s->agent, sizeof s->agent, "%s", agent ? agent : "");
    SetLastError(0);
    return s;
}

/* Logs in once, as WinINet does for FTP; flags without INTERNET_FLAG_PASSIVE use active mode. */
void *InternetConnect(void *session, const char *server, unsigned int port, const char *user,
                      const char *pass, unsigned int service, unsigned int flags, unsigned int context)
{
    Conn *c = calloc(1, sizeof *c);
    snprintf(c->url, sizeof c->url, "ftp://%s:%u", server, port ? port : 21);
    snprintf(c->user, sizeof c->user, "%s", user ? user : "anonymous");
    snprintf(c->pass, sizeof c->pass, "%s", pass ? pass : "");
    c->passive = (flags & 0x08000000) != 0;
    if (run(c, "", NULL)) return c;
    free(c);
    return NULL;
}

int InternetGetConnectedState(unsigned int *flags, unsigned int reserved)
{
    *flags = 2; /* INTERNET_CONNECTION_LAN */
    return 1;
}

/* The folder must exist on the server; a leading "/" starts from the login folder. */
int FtpSetCurrentDirectory(void *conn, const char *dir)
{
    Conn *c = conn;
    char d[3000];
    if (dir[0] == '/') snprintf(d, sizeof d, "%s/", dir + 1);
    else snprintf(d, sizeof d, "%s%s%s/", c->dir, c->dir[0] ? "/" : "", dir);
    if (!run(c, d, NULL)) return 0;
    d[strlen(d) - 1] = 0;
    snprintf(c->dir, sizeof c->dir, "%s", d);
    return 1;
}

/* Always binary. The local path may use Windows backslashes; a failed download leaves no file. */
int FtpGetFile(void *conn, const char *remote, const char *local, int failIfExists,
               unsigned int flags, unsigned int attrs, unsigned int context)
{
    Conn *c = conn;
    char p[3000], l[2048];
    snprintf(l, sizeof l, "%s", local);
    for (char *q = l; *q; q++) if (*q == '\\') *q = '/';
    FILE *f = fopen(l, "wb");
    if (!f) { SetLastError(3); return 0; } /* ERROR_PATH_NOT_FOUND */
    snprintf(p, sizeof p, "%s%s%s", c->dir, c->dir[0] ? "/" : "", remote);
    int ok = run(c, p, f);
    fclose(f);
    if (!ok) remove(l);
    return ok;
}

/* Frees a session or connection handle. */
int InternetCloseHandle(void *h)
{
    free(h);
    SetLastError(0);
    return 1;
}

/* Gives the last server reply; a buffer too short gets only the needed length. */
int InternetGetLastResponseInfo(unsigned int *error, char *buf, unsigned int *len)
{
    unsigned int n = strlen(resp);
    if (respcode) *error = respcode;
    if (*len <= n) { *len = n + 1; SetLastError(122); return 0; } /* ERROR_INSUFFICIENT_BUFFER */
    strcpy(buf, resp);
    *len = n;
    return 1;
}
