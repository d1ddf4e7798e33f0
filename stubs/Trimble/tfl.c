/* Stands in for Trimble.FieldLink.FileLibrary.x64.dll (TFLFileAPI.cs): only the functions
   TrimSupp calls. A handle holds the file's records in memory; the file is plain text, one
   tab-separated record a line:
     TFL <format> <scale> <CAD path> | cspace <id> <name> | layer <id> <cspace> <visible> <name>
     dpoint <id> <cspace> <layer> <x> <y> <z> <name> <desc> | mpoint <id> <cspace> <layer> <mx> <my> <mz> <name> <desc> */
#include "trimble.h"
#include <locale.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint16_t Year, Month, DayOfWeek, Day, Hour, Minute, Second, Milliseconds; } SYSTEMTIME;
typedef struct { double ScaleFactor; WCHAR CADPathName[260]; uint32_t NumberOfPoints, NumberOfLines, NumberOfArcs; SYSTEMTIME LastModifed, CreatedTime; } TFL_FILEREC;
typedef struct { GUID ID; WCHAR Name[32]; int32_t FutureUse; } TFL_COORD_SPACE_RECORD;
typedef struct { GUID ID, CoordSpaceID; WCHAR Name[257]; uint8_t IsVisible; } TFL_LAYER_RECORD;
typedef struct { GUID ID, CoordSpaceID, LayerID; WCHAR Name[17], Desc[25]; double X, Y, Z; int32_t FutureUse; } TFL_DESIGN_POINT_RECORD;
typedef struct
{
    GUID ID, CoordSpaceID, LayerID, DesignPtID, StationID;
    double DesignX, DesignY, DesignZ;
    WCHAR Name[17], Desc[25];
    double MeasuredX, MeasuredY, MeasuredZ, HR, HA, VA, SD, PPM, BenchmarkOffset;
    int32_t PointType, AppGenType, Year, Month, Day, Hour, Min, Sec, FutureUse;
} TFL_MEASURED_POINT_RECORD;

typedef struct
{
    char *path;
    int format, suspended;
    TFL_FILEREC rec;
    TFL_COORD_SPACE_RECORD cspace;
    TFL_LAYER_RECORD *layers; size_t nlayers;
    TFL_DESIGN_POINT_RECORD *dpoints; size_t ndpoints;
    TFL_MEASURED_POINT_RECORD *mpoints; size_t nmpoints;
} TFL;

static void tfl_free(TFL *t)
{
    free(t->path); free(t->layers); free(t->dpoints); free(t->mpoints); free(t);
}

static int tfl_save(TFL *t)
{
    FILE *f = fopen(t->path, "w");
    if (!f)
        return 0;
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0), old = uselocale(c);
    fprintf(f, "TFL\t%d\t%.17g\t", t->format, t->rec.ScaleFactor);
    put_w(f, t->rec.CADPathName, 260);
    fputs("\ncspace\t", f); put_guid(f, t->cspace.ID); fputc('\t', f); put_w(f, t->cspace.Name, 32); fputc('\n', f);
    for (size_t i = 0; i < t->nlayers; i++)
    {
        TFL_LAYER_RECORD *l = &t->layers[i];
        fputs("layer\t", f); put_guid(f, l->ID); fputc('\t', f); put_guid(f, l->CoordSpaceID);
        fprintf(f, "\t%d\t", l->IsVisible ? 1 : 0); put_w(f, l->Name, 257); fputc('\n', f);
    }
    for (size_t i = 0; i < t->ndpoints; i++)
    {
        TFL_DESIGN_POINT_RECORD *p = &t->dpoints[i];
        fputs("dpoint\t", f); put_guid(f, p->ID); fputc('\t', f); put_guid(f, p->CoordSpaceID); fputc('\t', f); put_guid(f, p->LayerID);
        fprintf(f, "\t%.17g\t%.17g\t%.17g\t", p->X, p->Y, p->Z); put_w(f, p->Name, 17); fputc('\t', f); put_w(f, p->Desc, 25); fputc('\n', f);
    }
    for (size_t i = 0; i < t->nmpoints; i++)
    {
        TFL_MEASURED_POINT_RECORD *p = &t->mpoints[i];
        fputs("mpoint\t", f); put_guid(f, p->ID); fputc('\t', f); put_guid(f, p->CoordSpaceID); fputc('\t', f); put_guid(f, p->LayerID);
        fprintf(f, "\t%.17g\t%.17g\t%.17g\t", p->MeasuredX, p->MeasuredY, p->MeasuredZ); put_w(f, p->Name, 17); fputc('\t', f); put_w(f, p->Desc, 25); fputc('\n', f);
    }
    uselocale(old);
    freelocale(c);
    return fclose(f) == 0;
}

static int tfl_load(TFL *t)
{
    FILE *f = fopen(t->path, "r");
    char line[4096], *v[9];
    if (!f)
        return 0;
    int ok = fgets(line, sizeof line, f) && split(line, v, 9) == 4 && strcmp(v[0], "TFL") == 0;
    locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0), old = uselocale(c);
    if (ok)
    {
        t->format = atoi(v[1]);
        t->rec.ScaleFactor = strtod(v[2], NULL);
        get_w(t->rec.CADPathName, 260, v[3]);
    }
    while (ok && fgets(line, sizeof line, f))
    {
        int n = split(line, v, 9);
        if (strcmp(v[0], "cspace") == 0 && n == 3)
        {
            t->cspace.ID = get_guid(v[1]);
            get_w(t->cspace.Name, 32, v[2]);
        }
        else if (strcmp(v[0], "layer") == 0 && n == 5)
        {
            TFL_LAYER_RECORD l = { get_guid(v[1]), get_guid(v[2]), {0}, (uint8_t)atoi(v[3]) };
            get_w(l.Name, 257, v[4]);
            t->layers = append(t->layers, &t->nlayers, &l, sizeof l);
        }
        else if (strcmp(v[0], "dpoint") == 0 && n == 9)
        {
            TFL_DESIGN_POINT_RECORD p = { get_guid(v[1]), get_guid(v[2]), get_guid(v[3]) };
            p.X = strtod(v[4], NULL); p.Y = strtod(v[5], NULL); p.Z = strtod(v[6], NULL);
            get_w(p.Name, 17, v[7]); get_w(p.Desc, 25, v[8]);
            t->dpoints = append(t->dpoints, &t->ndpoints, &p, sizeof p);
        }
        else if (strcmp(v[0], "mpoint") == 0 && n == 9)
        {
            TFL_MEASURED_POINT_RECORD p = { get_guid(v[1]), get_guid(v[2]), get_guid(v[3]) };
            p.MeasuredX = strtod(v[4], NULL); p.MeasuredY = strtod(v[5], NULL); p.MeasuredZ = strtod(v[6], NULL);
            get_w(p.Name, 17, v[7]); get_w(p.Desc, 25, v[8]);
            t->mpoints = append(t->mpoints, &t->nmpoints, &p, sizeof p);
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
void TFLInit(void) {}
void TFLExit(void) {}

GUID TFLGenerateGUID(void) { return new_guid(); }

HANDLE TFLCreate(const WCHAR *path, TFL_FILEREC rec, int32_t format, size_t size)
{
    HANDLE h = { NULL };
    if (size != sizeof rec)
        return h;
    TFL *t = calloc(1, sizeof *t);
    t->path = w_to_utf8(path);
    t->format = format;
    t->rec = rec;
    t->cspace.ID = new_guid();
    get_w(t->cspace.Name, 32, "Default");
    if (tfl_save(t))
        h.p = t;
    else
        tfl_free(t);
    return h;
}

HANDLE TFLOpen(const WCHAR *path, TFL_FILEREC *rec, size_t size)
{
    HANDLE h = { NULL };
    if (size != sizeof *rec)
        return h;
    TFL *t = calloc(1, sizeof *t);
    t->path = w_to_utf8(path);
    if (!tfl_load(t))
    {
        tfl_free(t);
        return h;
    }
    t->rec.NumberOfPoints = (uint32_t)t->ndpoints;
    *rec = t->rec;
    h.p = t;
    return h;
}

void TFLClose(HANDLE *h)
{
    if (h->p)
        tfl_free(h->p);
    h->p = NULL;
}

/* Adds are saved at once unless writing is suspended; resuming saves the batch. */
void TFLSuspendWrite(HANDLE h) { if (h.p) ((TFL *)h.p)->suspended = 1; }
void TFLResumeWrite(HANDLE h) { if (h.p) { ((TFL *)h.p)->suspended = 0; tfl_save(h.p); } }

static BOOL tfl_added(TFL *t) { return t->suspended || tfl_save(t); }

BOOL TFLGetDefaultCSpace(HANDLE h, TFL_COORD_SPACE_RECORD *rec, size_t size)
{
    if (!h.p || size != sizeof *rec)
        return 0;
    *rec = ((TFL *)h.p)->cspace;
    return 1;
}

BOOL TFLAddLayer(HANDLE h, TFL_LAYER_RECORD rec, size_t size)
{
    TFL *t = h.p;
    if (!t || size != sizeof rec)
        return 0;
    t->layers = append(t->layers, &t->nlayers, &rec, sizeof rec);
    return tfl_added(t);
}

BOOL TFLAddDPoint(HANDLE h, TFL_DESIGN_POINT_RECORD *rec, size_t size)
{
    TFL *t = h.p;
    static const GUID none;
    if (!t || size != sizeof *rec)
        return 0;
    if (memcmp(&rec->CoordSpaceID, &none, sizeof none) == 0)
        rec->CoordSpaceID = t->cspace.ID;
    t->dpoints = append(t->dpoints, &t->ndpoints, rec, sizeof *rec);
    return tfl_added(t);
}

uint32_t TFLGetNumberDPoints(HANDLE h) { return h.p ? (uint32_t)((TFL *)h.p)->ndpoints : 0; }

/* First/Next walk one record list; the position is the index of the next record. */
#define WALK(FIRST, NEXT, TYPE, LIST, COUNT) \
    BOOL NEXT(HANDLE h, POSITION *pos, TYPE *rec, size_t size) \
    { \
        TFL *t = h.p; \
        if (!t || size != sizeof *rec || pos->p >= t->COUNT) \
            return 0; \
        *rec = t->LIST[pos->p++]; \
        return 1; \
    } \
    BOOL FIRST(HANDLE h, POSITION *pos, TYPE *rec, size_t size) \
    { \
        pos->p = 0; \
        return NEXT(h, pos, rec, size); \
    }
WALK(TFLGetFirstDPoint, TFLGetNextDPoint, TFL_DESIGN_POINT_RECORD, dpoints, ndpoints)
WALK(TFLGetFirstMPoint, TFLGetNextMPoint, TFL_MEASURED_POINT_RECORD, mpoints, nmpoints)
