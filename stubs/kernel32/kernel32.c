/* Stand-in for kernel32.dll's GetPrivateProfileString, the Windows INI reader that CDevice
   (src/RenvaTix/CDevice.cs) uses on the .ATmap files; it takes Windows paths. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *e;
    if (!strncmp(s, "\xEF\xBB\xBF", 3))
        s += 3;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

/* Copies the value of key in [section] of the file, or def when the file, section or key is
   missing, into buf (at most size - 1 characters and a terminating zero); returns the
   number of characters copied. Names match without regard to case. */
long GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf, int size,
                             const char *path)
{
    char file[4096], line[1024], *s, *v;
    const char *val = def ? def : "";
    int in = 0;
    size_t n;
    FILE *f;
    snprintf(file, sizeof file, "%s", path);
    for (s = file; *s; s++)
        if (*s == '\\')
            *s = '/';
    f = fopen(file, "r");
    while (f && fgets(line, sizeof line, f)) {
        s = trim(line);
        if (*s == '[') {
            if ((v = strchr(s, ']')))
                *v = 0;
            in = !strcasecmp(trim(s + 1), section);
            continue;
        }
        if (!in || *s == ';' || !(v = strchr(s, '=')))
            continue;
        *v++ = 0;
        if (!strcasecmp(trim(s), key)) {
            val = trim(v);
            break;
        }
    }
    n = 0;
    if (size > 0) {
        n = strlen(val);
        if (n > (size_t)size - 1)
            n = size - 1;
        memcpy(buf, val, n);
        buf[n] = 0;
    }
    if (f)
        fclose(f);
    return (long)n;
}
