/* Stands in for TrimbleLayoutAPI_MEP_3x64.dll (MEPFileAPI.cs): only the functions TrimSupp
   calls. A handle holds the file's records in memory; the file is plain text, one tab-separated
   record a line:
     MEP <format> <scale> <units> <angle units> <display units> | layer <id> <name>
     point <id> <x> <y> <z> <staked> <staked x> <staked y> <staked z> <name> <desc> <layer> */
#include "trimble.h"
#include <locale.h>
#include <stdlib.h>
#include <string.h>

typedef struct { double ScaleFactor; int32_t Units, DispAngUnits, DispUnits; } TL_FILEREC;
typedef struct { GUID ID; WCHAR Name[257]; } TL_LAYER_RECORD;
typedef struct
{
    GUID ID;
    WCHAR PointName[17], PointDesc[25];
    double X, Y, Z;
    BOOL IsStaked;
    double StakedX, StakedY, StakedZ;
    WCHAR LayerName[257];
} TL_POINTREC;

enum { TL_NoError = 0, TL_InvalidHandle = 4, TL_EndOfPoints = 17, TL_InvalidRecordSize = 27, TL_FileWriteError = 34 };

typedef struct
{
    char *path;
    int format, err;
    TL_FILEREC rec;
    TL_LAYER_RECORD *layers; size_t nlayers;
    TL_POINTREC *points; size_t npoints;
} TL;

static void tl_free(TL *t)
{
    free(t->path); free(t->layers); free(t->points); free(t);
}

static int tl_save(TL *t)
{
    FILE *f = fopen(t->path, "w");
    if (!f)
        return 0;
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0), old = uselocale(c);
    fprintf(f, "MEP\t%d\t%.17g\t%d\t%d\t%d\n", t->format, t->rec.ScaleFactor, t->rec.Units, t->rec.DispAngUnits, t->rec.DispUnits);
    for (size_t i = 0; i < t->nlayers; i++)
    {
        fputs("layer\t", f); put_guid(f, t->layers[i].ID); fputc('\t', f); put_w(f, t->layers[i].Name, 257); fputc('\n', f);
    }
    for (size_t i = 0; i < t->npoints; i++)
    {
        TL_POINTREC *p = &t->points[i];
        fputs("point\t", f); put_guid(f, p->ID);
        fprintf(f, "\t%.17g\t%.17g\t%.17g\t%d\t%.17g\t%.17g\t%.17g\t", p->X, p->Y, p->Z, p->IsStaked ? 1 : 0, p->StakedX, p->StakedY, p->StakedZ);
        put_w(f, p->PointName, 17); fputc('\t', f); put_w(f, p->PointDesc, 25); fputc('\t', f); put_w(f, p->LayerName, 257); fputc('\n', f);
    }
    uselocale(old);
    freelocale(c);
    return fclose(f) == 0;
}

static int tl_load(TL *t)
{
    FILE *f = fopen(t->path, "r");
    char line[4096], *v[12];
    if (!f)
        return 0;
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0), old = uselocale(c);
    int ok = fgets(line, sizeof line, f) && split(line, v, 12) == 6 && strcmp(v[0], "MEP") == 0;
    if (ok)
    {
        t->format = atoi(v[1]);
        t->rec.ScaleFactor = strtod(v[2], NULL);
        t->rec.Units = atoi(v[3]); t->rec.DispAngUnits = atoi(v[4]); t->rec.DispUnits = atoi(v[5]);
    }
    while (ok && fgets(line, sizeof line, f))
    {
        int n = split(line, v, 12);
        if (strcmp(v[0], "layer") == 0 && n == 3)
        {
            TL_LAYER_RECORD l = { get_guid(v[1]), {0} };
            get_w(l.Name, 257, v[2]);
            t->layers = append(t->layers, &t->nlayers, &l, sizeof l);
        }
        else if (strcmp(v[0], "point") == 0 && n == 12)
        {
            TL_POINTREC p = { get_guid(v[1]), {0}, {0}, strtod(v[2], NULL), strtod(v[3], NULL), strtod(v[4], NULL), atoi(v[5]),
                              strtod(v[6], NULL), strtod(v[7], NULL), strtod(v[8], NULL), {0} };
            get_w(p.PointName, 17, v[9]); get_w(p.PointDesc, 25, v[10]); get_w(p.LayerName, 257, v[11]);
            t->points = append(t->points, &t->npoints, &p, sizeof p);
        }
        else
            ok = 0;
    }
    uselocale(old);
    freelocale(c);
    fclose(f);
    return ok;
}

/* Nothing global to set up or tear down: each handle holds its own file. */
void TLInit(void) {}
void TLExit(void) {}

GUID TLGenerateGUID(void) { return new_guid(); }

int32_t TLGetErrorString(HANDLE h) { return h.p ? ((TL *)h.p)->err : TL_InvalidHandle; }

/* Mono passes an LPTStr path as UTF-8 outside Windows. */
HANDLE TLCreate(const char *path, TL_FILEREC rec, int32_t format, size_t size)
{
    HANDLE h = { NULL };
    if (size != sizeof rec)
        return h;
    TL *t = calloc(1, sizeof *t);
    t->path = strdup(path);
    t->format = format;
    t->rec = rec;
    if (tl_save(t))
        h.p = t;
    else
        tl_free(t);
    return h;
}

HANDLE TLOpen(const char *path, TL_FILEREC *rec, size_t size)
{
    HANDLE h = { NULL };
    if (size != sizeof *rec)
        return h;
    TL *t = calloc(1, sizeof *t);
    t->path = strdup(path);
    if (!tl_load(t))
    {
        tl_free(t);
        return h;
    }
    *rec = t->rec;
    h.p = t;
    return h;
}

void TLClose(HANDLE *h)
{
    if (h->p)
        tl_free(h->p);
    h->p = NULL;
}

static BOOL tl_check(TL *t, size_t size, size_t expected)
{
    if (!t)
        return 0;
    t->err = size == expected ? TL_NoError : TL_InvalidRecordSize;
    return size == expected;
}

/* Every add is saved at once. */
static BOOL tl_added(TL *t)
{
    if (tl_save(t))
        return 1;
    t->err = TL_FileWriteError;
    return 0;
}

BOOL TLAddLayer(HANDLE h, TL_LAYER_RECORD rec, size_t size)
{
    TL *t = h.p;
    if (!tl_check(t, size, sizeof rec))
        return 0;
    t->layers = append(t->layers, &t->nlayers, &rec, sizeof rec);
    return tl_added(t);
}

BOOL TLAddPoint(HANDLE h, TL_POINTREC *rec, size_t size)
{
    TL *t = h.p;
    if (!tl_check(t, size, sizeof *rec))
        return 0;
    t->points = append(t->points, &t->npoints, rec, sizeof *rec);
    return tl_added(t);
}

BOOL TLGetNextPoint(HANDLE h, POSITION *pos, TL_POINTREC *rec, size_t size)
{
    TL *t = h.p;
    if (!tl_check(t, size, sizeof *rec))
        return 0;
    if (pos->p >= t->npoints)
    {
        t->err = TL_EndOfPoints;
        return 0;
    }
    *rec = t->points[pos->p++];
    return 1;
}

BOOL TLGetFirstPoint(HANDLE h, POSITION *pos, TL_POINTREC *rec, size_t size)
{
    pos->p = 0;
    return TLGetNextPoint(h, pos, rec, size);
}
