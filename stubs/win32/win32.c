/*
 * Stand-in for the two Windows APIs the program P/Invokes that mono lacks.
 * Built by the build as libkernel32.so and libuser32.so, which mono finds for
 * DllImport("kernel32") / DllImport("user32") next to the assemblies.
 *
 * kernel32: GetPrivateProfileString / WritePrivateProfileString read and write
 *           a real ini file ([section] lines, key=value lines).
 * user32:   GetSystemMenu / AppendMenu. X11 has no system menu, so they return
 *           an empty handle / false.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Whole file into memory (NULL if absent). */
static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *buf;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    n = (long)fread(buf, 1, n, f);
    buf[n] = 0;
    fclose(f);
    return buf;
}

static int is_section(char *line, const char *section)
{
    char *t = trim(line), *close;
    if (*t != '[') return 0;
    close = strchr(t, ']');
    if (!close) return 0;
    *close = 0;
    return strcasecmp(trim(t + 1), section) == 0;
}

/* A line "key=value" whose key is the one asked for: returns the value. */
static char *key_value(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (!eq) return NULL;
    *eq = 0;
    if (strcasecmp(trim(line), key) != 0) return NULL;
    return trim(eq + 1);
}

static int copy_out(const char *value, char *ret, int size)
{
    int n = (int)strlen(value);
    if (size <= 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(ret, value, n);
    ret[n] = 0;
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char *data = read_all(path), *line, *save = NULL;
    int insection = 0;
    if (data && section && key) {
        for (line = strtok_r(data, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
            char copy[4096], *v;
            strncpy(copy, line, sizeof copy - 1);
            copy[sizeof copy - 1] = 0;
            if (*trim(copy) == '[') { insection = is_section(copy, section); continue; }
            if (insection && (v = key_value(copy, key)) != NULL) {
                int n = copy_out(v, ret, size);
                free(data);
                return n;
            }
        }
    }
    free(data);
    return copy_out(def ? def : "", ret, size);
}

/* Rewrites the file with key=val in section, adding the section and key when absent.
 * A NULL val removes the key, a NULL key removes the section. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *data = read_all(path), *line, *save = NULL;
    FILE *out;
    int insection = 0, done = 0, found_section = 0;
    char *tmp;
    if (!section || !path) { free(data); return 0; }
    tmp = malloc(strlen(path) + 8);
    sprintf(tmp, "%s.tmp", path);
    out = fopen(tmp, "wb");
    if (!out) { free(data); free(tmp); return 0; }
    if (data) {
        for (line = strtok_r(data, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
            char copy[4096];
            strncpy(copy, line, sizeof copy - 1);
            copy[sizeof copy - 1] = 0;
            if (*trim(copy) == '[') {
                if (insection && !done && key && val) { fprintf(out, "%s=%s\r\n", key, val); done = 1; }
                insection = is_section(copy, section);
                if (insection) found_section = 1;
                if (insection && !key) continue;
            } else if (insection) {
                if (!key) continue;
                if (key_value(copy, key)) {
                    if (val && !done) fprintf(out, "%s=%s\r\n", key, val);
                    done = 1;
                    continue;
                }
            }
            fprintf(out, "%s\r\n", line);
        }
    }
    if (key && val && !done) {
        if (!(insection && found_section)) fprintf(out, "[%s]\r\n", section);
        fprintf(out, "%s=%s\r\n", key, val);
    }
    fclose(out);
    free(data);
    rename(tmp, path);
    free(tmp);
    return 1;
}

void *GetSystemMenu(void *hwnd, int revert)
{
    (void)hwnd; (void)revert;
    return NULL;
}

int AppendMenu(void *menu, int flags, int id, const char *item)
{
    (void)menu; (void)flags; (void)id; (void)item;
    return 0;
}
