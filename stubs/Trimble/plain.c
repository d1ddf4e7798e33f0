/* Shared helpers of the Trimble file library stand-ins (see trimble.h). */
#include "trimble.h"
#include <stdlib.h>
#include <string.h>

GUID new_guid(void)
{
    GUID g;
    FILE *r = fopen("/dev/urandom", "rb");
    if (!r || fread(&g, sizeof g, 1, r) != 1)
        memset(&g, 0, sizeof g);
    if (r)
        fclose(r);
    g.Data3 = (uint16_t)((g.Data3 & 0x0fff) | 0x4000);
    g.Data4[0] = (uint8_t)((g.Data4[0] & 0x3f) | 0x80);
    return g;
}

void put_guid(FILE *f, GUID g)
{
    fprintf(f, "%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x", g.Data1, g.Data2, g.Data3,
            g.Data4[0], g.Data4[1], g.Data4[2], g.Data4[3], g.Data4[4], g.Data4[5], g.Data4[6], g.Data4[7]);
}

GUID get_guid(const char *s)
{
    GUID g;
    unsigned int a, b, c, d[8];
    memset(&g, 0, sizeof g);
    if (sscanf(s, "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &a, &b, &c,
               &d[0], &d[1], &d[2], &d[3], &d[4], &d[5], &d[6], &d[7]) == 11)
    {
        g.Data1 = a; g.Data2 = (uint16_t)b; g.Data3 = (uint16_t)c;
        for (int i = 0; i < 8; i++)
            g.Data4[i] = (uint8_t)d[i];
    }
    return g;
}

/* Writes up to max UTF-16 units as UTF-8; tabs and line ends become spaces so a field stays one field. */
static size_t utf8_of(const WCHAR *w, size_t max, char *out)
{
    size_t n = 0;
    for (size_t i = 0; i < max && w[i]; i++)
    {
        uint32_t c = w[i];
        if (c >= 0xd800 && c < 0xdc00 && i + 1 < max && w[i + 1] >= 0xdc00 && w[i + 1] < 0xe000)
            c = 0x10000 + ((c - 0xd800) << 10) + (w[++i] - 0xdc00);
        if (c == '\t' || c == '\n' || c == '\r')
            c = ' ';
        if (c < 0x80) { if (out) out[n] = (char)c; n += 1; }
        else if (c < 0x800) { if (out) { out[n] = (char)(0xc0 | c >> 6); out[n + 1] = (char)(0x80 | (c & 0x3f)); } n += 2; }
        else if (c < 0x10000) { if (out) { out[n] = (char)(0xe0 | c >> 12); out[n + 1] = (char)(0x80 | ((c >> 6) & 0x3f)); out[n + 2] = (char)(0x80 | (c & 0x3f)); } n += 3; }
        else { if (out) { out[n] = (char)(0xf0 | c >> 18); out[n + 1] = (char)(0x80 | ((c >> 12) & 0x3f)); out[n + 2] = (char)(0x80 | ((c >> 6) & 0x3f)); out[n + 3] = (char)(0x80 | (c & 0x3f)); } n += 4; }
    }
    return n;
}

char *w_to_utf8(const WCHAR *w)
{
    size_t n = utf8_of(w, (size_t)-1, NULL);
    char *s = malloc(n + 1);
    utf8_of(w, (size_t)-1, s);
    s[n] = 0;
    return s;
}

void put_w(FILE *f, const WCHAR *w, size_t max)
{
    char *s = malloc(utf8_of(w, max, NULL) + 1);
    size_t n = utf8_of(w, max, s);
    fwrite(s, 1, n, f);
    free(s);
}

/* Cuts the text to max - 1 units, as the fixed-size record fields do. */
void get_w(WCHAR *dst, size_t max, const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (*p && n + 1 < max)
    {
        uint32_t c = *p++;
        int more = c >= 0xf0 ? 3 : c >= 0xe0 ? 2 : c >= 0xc0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0f : more == 1 ? 0x1f : 0x7f;
        while (more-- > 0 && (*p & 0xc0) == 0x80)
            c = (c << 6) | (*p++ & 0x3f);
        if (c >= 0x10000)
        {
            if (n + 2 >= max)
                break;
            dst[n++] = (WCHAR)(0xd800 + ((c - 0x10000) >> 10));
            c = 0xdc00 + ((c - 0x10000) & 0x3ff);
        }
        dst[n++] = (WCHAR)c;
    }
    dst[n] = 0;
}

int split(char *line, char **fields, int max)
{
    int n = 0;
    line[strcspn(line, "\r\n")] = 0;
    while (n < max)
    {
        fields[n++] = line;
        char *tab = strchr(line, '\t');
        if (!tab)
            break;
        *tab = 0;
        line = tab + 1;
    }
    return n;
}

void *append(void *arr, size_t *n, const void *rec, size_t size)
{
    arr = realloc(arr, (*n + 1) * size);
    memcpy((char *)arr + *n * size, rec, size);
    (*n)++;
    return arr;
}
