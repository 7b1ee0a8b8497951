/*
 * Stand-in for the native Selvatro design-file library, which can't be had. It exports the entry
 * points PelleTor's NativeMethods declares and keeps projects, point groups, linework, TINs and
 * calibrations in memory. Files are its own line-based text format (not the real 3D-MC formats):
 *   SELVATRO-STANDIN <PT3|LN3|TN3|TP3>, then records: name, coordsys <proj>\t<datum>\t<geoid>,
 *   localization <12 numbers>, layer <visible> <rgb> <name>, point <num> <e> <n> <z> <rgb>
 *   <name>\t<comment>, polyline <closed> <rgb>, vertex <e> <n> <z>, label <e> <n> <rot> <height>
 *   <rgb> <text>, tin <layer> <rgb> <name>, tp <x> <y> <z>, tt <a> <b> <c>, tb <index>...,
 *   include <file relative to this one>.
 * A .tp3 project is such a file, usually including .pt3/.ln3/.tn3 files. Built by build.sh.
 */
#define _GNU_SOURCE
#include <locale.h>
#include <math.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define API __attribute__((visibility("default")))
#define ALL_LAYERS 65534
#define NO_LAYER 65535
#define BY_LAYER 0xFFFFFFFFu

typedef struct { char *u8; uint16_t *w; } Str; /* ATL.NativeString: UTF-8 for files, UTF-16 for .NET */
typedef struct { double e, n, z; } Vtx;
typedef struct { int num; Vtx p; uint32_t rgb; Str name, comment; } Point;
typedef struct { bool closed; uint32_t rgb; int nv, cv; Vtx *v; } Polyline;
typedef struct { Vtx p; double rot, height; uint32_t rgb; Str text; } Label;
typedef struct { Str name; bool visible; uint32_t rgb; int np, cp, npl, cpl, nlb, clb; Point *pts; Polyline *pls; Label *lbs; } Layer;
typedef struct { Str name; uint16_t layer; uint32_t rgb; int np, nt, nb; double *xyz; int *tri, *brk; } Tin;
typedef struct { int ncp; double oe, on, olat, olon, hs, hr, vadj, vsn, vse, mhr, mvr; } Loc;
/* One document type serves as project, point group and linework. */
typedef struct { Str name, proj, datum, geoid; bool hasCs, hasLoc; Loc loc; int nl, cl, nt, ct; Layer *layers; Tin **tins; } Doc;

static void *grow(void *a, int n, int *cap, size_t sz)
{
    if (n == *cap) a = realloc(a, (size_t)(*cap = *cap ? *cap * 2 : 8) * sz);
    return a;
}
#define PUSH(a, n, cap) ((a) = grow((a), (n), &(cap), sizeof *(a)), memset(&(a)[n], 0, sizeof *(a)), &(a)[(n)++])

static Str str_make(const char *s)
{
    size_t n = strlen(s), k = 0;
    Str r = { malloc(n + 1), malloc((n + 1) * sizeof(uint16_t)) };
    memcpy(r.u8, s, n + 1);
    for (const unsigned char *p = (const unsigned char *)s; *p;) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3Fu >> more;
        while (more-- > 0 && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; r.w[k++] = (uint16_t)(0xD800 | c >> 10); c = 0xDC00 | (c & 0x3FF); }
        r.w[k++] = (uint16_t)c;
    }
    r.w[k] = 0;
    return r;
}
static void str_set(Str *s, const char *v) { free(s->u8); free(s->w); *s = str_make(v); }
static void str_free(Str *s) { free(s->u8); free(s->w); }
static const uint16_t EMPTY[1] = { 0 };

static void loc_init(Loc *l) { memset(l, 0, sizeof *l); l->hs = 1.0; }

static Tin *tin_new(void)
{
    Tin *t = calloc(1, sizeof *t);
    t->name = str_make("");
    t->layer = NO_LAYER;
    t->rgb = BY_LAYER;
    return t;
}
static void tin_clear(Tin *t) { free(t->xyz); free(t->tri); free(t->brk); t->xyz = NULL; t->tri = t->brk = NULL; t->np = t->nt = t->nb = 0; }
static void tin_free(Tin *t) { if (t) { tin_clear(t); str_free(&t->name); free(t); } }

static Doc *doc_new(void)
{
    Doc *d = calloc(1, sizeof *d);
    d->name = str_make(""); d->proj = str_make(""); d->datum = str_make(""); d->geoid = str_make("");
    loc_init(&d->loc);
    return d;
}
static void doc_clear(Doc *d)
{
    for (int i = 0; i < d->nl; i++) {
        Layer *L = &d->layers[i];
        for (int j = 0; j < L->np; j++) { str_free(&L->pts[j].name); str_free(&L->pts[j].comment); }
        for (int j = 0; j < L->npl; j++) free(L->pls[j].v);
        for (int j = 0; j < L->nlb; j++) str_free(&L->lbs[j].text);
        str_free(&L->name); free(L->pts); free(L->pls); free(L->lbs);
    }
    for (int i = 0; i < d->nt; i++) tin_free(d->tins[i]);
    free(d->layers); free(d->tins);
    d->layers = NULL; d->tins = NULL; d->nl = d->cl = d->nt = d->ct = 0;
    str_set(&d->name, ""); str_set(&d->proj, ""); str_set(&d->datum, ""); str_set(&d->geoid, "");
    d->hasCs = d->hasLoc = false;
    loc_init(&d->loc);
}
static void doc_free(Doc *d)
{
    if (!d) return;
    doc_clear(d);
    str_free(&d->name); str_free(&d->proj); str_free(&d->datum); str_free(&d->geoid);
    free(d);
}
static int add_layer(Doc *d, const char *name, bool visible, uint32_t rgb)
{
    Layer *L = PUSH(d->layers, d->nl, d->cl);
    L->name = str_make(name); L->visible = visible; L->rgb = rgb;
    return d->nl - 1;
}
/* Layers a caller writes to without adding them first are created on demand. */
static Layer *layer_at(Doc *d, int l)
{
    if (l < 0 || l >= NO_LAYER - 1) return NULL;
    while (d->nl <= l) add_layer(d, "", true, 0xFFFFFF);
    return &d->layers[l];
}
static Layer *layer_get(Doc *d, uint16_t l) { return l < d->nl ? &d->layers[l] : NULL; }

static Point *add_point(Layer *L, int num, const char *name, const char *comment, Vtx p, uint32_t rgb)
{
    Point *pt = PUSH(L->pts, L->np, L->cp);
    pt->num = num; pt->p = p; pt->rgb = rgb; pt->name = str_make(name); pt->comment = str_make(comment);
    return pt;
}

/* ---- files ---- */

static locale_t c_locale(void) { static locale_t c; if (!c) c = newlocale(LC_ALL_MASK, "C", (locale_t)0); return c; }

static void write_tin(FILE *f, const Tin *t)
{
    fprintf(f, "tin %u %u %s\n", t->layer, t->rgb, t->name.u8);
    for (int i = 0; i < t->np; i++) fprintf(f, "tp %.17g %.17g %.17g\n", t->xyz[3 * i], t->xyz[3 * i + 1], t->xyz[3 * i + 2]);
    for (int i = 0; i < t->nt; i++) fprintf(f, "tt %d %d %d\n", t->tri[3 * i], t->tri[3 * i + 1], t->tri[3 * i + 2]);
    if (t->nb) {
        fputs("tb", f);
        for (int i = 0; i < t->nb; i++) fprintf(f, " %d", t->brk[i]);
        fputc('\n', f);
    }
}

static bool write_file(const char *path, const char *kind, const Doc *d, const Tin *tin)
{
    FILE *f = fopen(path, "w");
    if (!f) return false;
    locale_t old = uselocale(c_locale());
    fprintf(f, "SELVATRO-STANDIN %s\nname %s\n", kind, d ? d->name.u8 : tin->name.u8);
    if (d) {
        if (d->hasCs) fprintf(f, "coordsys %s\t%s\t%s\n", d->proj.u8, d->datum.u8, d->geoid.u8);
        if (d->hasLoc) {
            const Loc *l = &d->loc;
            fprintf(f, "localization %d %.17g %.17g %.17g %.17g %.17g %.17g %.17g %.17g %.17g %.17g %.17g\n", l->ncp, l->oe,
                    l->on, l->olat, l->olon, l->hs, l->hr, l->vadj, l->vsn, l->vse, l->mhr, l->mvr);
        }
        for (int i = 0; i < d->nl; i++) {
            const Layer *L = &d->layers[i];
            fprintf(f, "layer %d %u %s\n", L->visible, L->rgb, L->name.u8);
            for (int j = 0; j < L->np; j++) {
                const Point *p = &L->pts[j];
                fprintf(f, "point %d %.17g %.17g %.17g %u %s\t%s\n", p->num, p->p.e, p->p.n, p->p.z, p->rgb, p->name.u8, p->comment.u8);
            }
            for (int j = 0; j < L->npl; j++) {
                const Polyline *pl = &L->pls[j];
                fprintf(f, "polyline %d %u\n", pl->closed, pl->rgb);
                for (int k = 0; k < pl->nv; k++) fprintf(f, "vertex %.17g %.17g %.17g\n", pl->v[k].e, pl->v[k].n, pl->v[k].z);
            }
            for (int j = 0; j < L->nlb; j++) {
                const Label *lb = &L->lbs[j];
                fprintf(f, "label %.17g %.17g %.17g %.17g %u %s\n", lb->p.e, lb->p.n, lb->rot, lb->height, lb->rgb, lb->text.u8);
            }
        }
        for (int i = 0; i < d->nt; i++) write_tin(f, d->tins[i]);
    } else
        write_tin(f, tin);
    uselocale(old);
    return fclose(f) == 0;
}

/* Reads records into d. Returns 0, or 1 (cannot open), 2 (not a stand-in file / bad record),
 * 3 (includes nested too deep). */
static int read_file(Doc *d, const char *path, int depth)
{
    if (depth > 8) return 3;
    FILE *f = fopen(path, "r");
    if (!f) return 1;
    char *line = NULL, *sp;
    size_t cap = 0;
    ssize_t len;
    int status = 0, base = d->nl, li = -1, pi = -1, n = 0;
    Tin *t = NULL;
    if (getline(&line, &cap, f) < 0 || strncmp(line, "SELVATRO-STANDIN ", 17) != 0) status = 2;
    while (!status && (len = getline(&line, &cap, f)) >= 0) {
        while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r')) line[--len] = 0;
        if (!len) continue;
        char *arg = (sp = strchr(line, ' ')) ? (*sp = 0, sp + 1) : line + len;
        Layer *L = li >= 0 ? &d->layers[li] : NULL;
        unsigned u1, u2;
        int i1, i2, i3;
        double a, b, c, e, g;
        if (!strcmp(line, "name")) {
            if (!depth) str_set(&d->name, arg);
        } else if (!strcmp(line, "coordsys")) {
            char *dt = strchr(arg, '\t'), *gd = dt ? strchr(dt + 1, '\t') : NULL;
            if (!gd) { status = 2; break; }
            *dt = *gd = 0;
            str_set(&d->proj, arg); str_set(&d->datum, dt + 1); str_set(&d->geoid, gd + 1);
            d->hasCs = true;
        } else if (!strcmp(line, "localization")) {
            Loc *l = &d->loc;
            if (sscanf(arg, "%d %lf %lf %lf %lf %lf %lf %lf %lf %lf %lf %lf", &l->ncp, &l->oe, &l->on, &l->olat, &l->olon,
                       &l->hs, &l->hr, &l->vadj, &l->vsn, &l->vse, &l->mhr, &l->mvr) != 12) status = 2;
            d->hasLoc = true;
        } else if (!strcmp(line, "layer")) {
            if (sscanf(arg, "%d %u %n", &i1, &u1, &n) < 2) { status = 2; break; }
            li = add_layer(d, arg + n, i1 != 0, u1);
            pi = -1;
        } else if (!strcmp(line, "point") && L) {
            if (sscanf(arg, "%d %lf %lf %lf %u %n", &i1, &a, &b, &c, &u1, &n) < 5) { status = 2; break; }
            char *tab = strchr(arg + n, '\t');
            if (tab) *tab = 0;
            add_point(L, i1, arg + n, tab ? tab + 1 : "", (Vtx){ a, b, c }, u1);
        } else if (!strcmp(line, "polyline") && L) {
            if (sscanf(arg, "%d %u", &i1, &u1) < 2) { status = 2; break; }
            Polyline *pl = PUSH(L->pls, L->npl, L->cpl);
            pl->closed = i1 != 0; pl->rgb = u1;
            pi = L->npl - 1;
        } else if (!strcmp(line, "vertex") && L && pi >= 0) {
            if (sscanf(arg, "%lf %lf %lf", &a, &b, &c) < 3) { status = 2; break; }
            Polyline *pl = &L->pls[pi];
            *PUSH(pl->v, pl->nv, pl->cv) = (Vtx){ a, b, c };
        } else if (!strcmp(line, "label") && L) {
            if (sscanf(arg, "%lf %lf %lf %lf %u %n", &a, &b, &c, &e, &u1, &n) < 5) { status = 2; break; }
            Label *lb = PUSH(L->lbs, L->nlb, L->clb);
            lb->p = (Vtx){ a, b, 0 }; lb->rot = c; lb->height = e; lb->rgb = u1; lb->text = str_make(arg + n);
        } else if (!strcmp(line, "tin")) {
            if (sscanf(arg, "%u %u %n", &u1, &u2, &n) < 2) { status = 2; break; }
            t = tin_new();
            str_set(&t->name, arg + n);
            t->layer = (uint16_t)(u1 == NO_LAYER ? NO_LAYER : u1 + (unsigned)base);
            t->rgb = u2;
            *PUSH(d->tins, d->nt, d->ct) = t;
        } else if (!strcmp(line, "tp") && t) {
            if (sscanf(arg, "%lf %lf %lf", &a, &b, &g) < 3) { status = 2; break; }
            int cp = t->np * 3;
            t->xyz = realloc(t->xyz, (size_t)(cp + 3) * sizeof(double));
            t->xyz[cp] = a; t->xyz[cp + 1] = b; t->xyz[cp + 2] = g;
            t->np++;
        } else if (!strcmp(line, "tt") && t) {
            if (sscanf(arg, "%d %d %d", &i1, &i2, &i3) < 3) { status = 2; break; }
            t->tri = realloc(t->tri, (size_t)(t->nt + 1) * 3 * sizeof(int));
            t->tri[3 * t->nt] = i1; t->tri[3 * t->nt + 1] = i2; t->tri[3 * t->nt + 2] = i3;
            t->nt++;
        } else if (!strcmp(line, "tb") && t) {
            for (char *p = arg; sscanf(p, "%d%n", &i1, &n) == 1; p += n) {
                t->brk = realloc(t->brk, (size_t)(t->nb + 1) * sizeof(int));
                t->brk[t->nb++] = i1;
            }
        } else if (!strcmp(line, "include")) {
            const char *slash = strrchr(path, '/');
            size_t dl = arg[0] == '/' || !slash ? 0 : (size_t)(slash - path + 1);
            char *inc = malloc(dl + strlen(arg) + 1);
            memcpy(inc, path, dl); strcpy(inc + dl, arg);
            status = read_file(d, inc, depth + 1);
            free(inc);
        } else
            status = 2;
    }
    free(line);
    fclose(f);
    return status;
}

/* ---- strings ---- */
API const uint16_t *NativeStringGetChars(const Str *s) { return s->w; }

/* ---- project ---- */
API Doc *ProjectNew(void) { return doc_new(); }
API void ProjectDelete(Doc *d) { doc_free(d); }

API bool ProjectReadTP3(Doc *d, const char *path, int *status)
{
    doc_clear(d);
    locale_t old = uselocale(c_locale());
    *status = read_file(d, path, 0);
    uselocale(old);
    if (*status) doc_clear(d);
    return *status == 0;
}

API const Str *ProjectGetName(Doc *d) { return &d->name; }
API uint16_t ProjectGetNumberOfLayers(Doc *d) { return (uint16_t)d->nl; }

API uint32_t ProjectGetNumberOfPoints(Doc *d, uint16_t l)
{
    uint32_t n = 0;
    for (int i = 0; i < d->nl; i++) if (l == ALL_LAYERS || l == i) n += (uint32_t)d->layers[i].np;
    return n;
}
API uint16_t ProjectGetNumberOfPolylines(Doc *d, uint16_t l)
{
    int n = 0;
    for (int i = 0; i < d->nl; i++) if (l == ALL_LAYERS || l == i) n += d->layers[i].npl;
    return (uint16_t)n;
}
API uint16_t ProjectGetNumberOfLabels(Doc *d, uint16_t l)
{
    int n = 0;
    for (int i = 0; i < d->nl; i++) if (l == ALL_LAYERS || l == i) n += d->layers[i].nlb;
    return (uint16_t)n;
}
/* The stand-in format holds no regions, alignments or grids. */
API uint16_t ProjectGetNumberOfRegions(Doc *d) { (void)d; return 0; }
API uint16_t ProjectGetNumberOfAlignments(Doc *d) { (void)d; return 0; }
API uint16_t ProjectGetNumberOfGrids(Doc *d) { (void)d; return 0; }
API uint16_t ProjectGetNumberOfTins(Doc *d) { return (uint16_t)d->nt; }

API bool ProjectUsesLocalization(Doc *d) { return d->hasLoc; }
API bool ProjectGetLocalization(Doc *d, Loc *l) { if (d->hasLoc) *l = d->loc; return d->hasLoc; }
API bool ProjectSetLocalization(Doc *d, const Loc *l) { d->loc = *l; return d->hasLoc = true; }

API bool ProjectGetLayerVisible(Doc *d, uint16_t l) { Layer *L = layer_get(d, l); return L && L->visible; }
API uint32_t ProjectGetLayerColor(Doc *d, uint16_t l) { Layer *L = layer_get(d, l); return L ? L->rgb : BY_LAYER; }

API bool ProjectGetCoordSystemInfo(Doc *d, const uint16_t **proj, const uint16_t **datum, const uint16_t **geoid)
{
    *proj = d->proj.w; *datum = d->datum.w; *geoid = d->geoid.w;
    return d->hasCs;
}

API bool ProjectGetTin(Doc *d, uint16_t i, uint16_t *layer, Tin *out, uint32_t *rgb)
{
    *layer = NO_LAYER; *rgb = BY_LAYER;
    if (i >= d->nt) return false;
    const Tin *t = d->tins[i];
    tin_clear(out);
    str_set(&out->name, t->name.u8);
    out->np = t->np; out->nt = t->nt; out->nb = t->nb;
    out->xyz = malloc((size_t)t->np * 3 * sizeof(double) + 1); memcpy(out->xyz, t->xyz, (size_t)t->np * 3 * sizeof(double));
    out->tri = malloc((size_t)t->nt * 3 * sizeof(int) + 1); memcpy(out->tri, t->tri, (size_t)t->nt * 3 * sizeof(int));
    out->brk = malloc((size_t)t->nb * sizeof(int) + 1); memcpy(out->brk, t->brk, (size_t)t->nb * sizeof(int));
    out->layer = *layer = t->layer; out->rgb = *rgb = t->rgb;
    return true;
}

API bool ProjectGetPoint(Doc *d, uint16_t l, uint32_t i, double *e, double *n, double *z, const uint16_t **name,
                         const uint16_t **comment, uint32_t *rgb)
{
    Layer *L = layer_get(d, l);
    bool ok = L && i < (uint32_t)L->np;
    const Point *p = ok ? &L->pts[i] : NULL;
    *e = ok ? p->p.e : 0; *n = ok ? p->p.n : 0; *z = ok ? p->p.z : 0;
    *name = ok ? p->name.w : EMPTY; *comment = ok ? p->comment.w : EMPTY; *rgb = ok ? p->rgb : BY_LAYER;
    return ok;
}

API bool ProjectGetPolyline(Doc *d, uint16_t l, uint16_t i, uint16_t *nv, bool *closed, uint32_t *rgb)
{
    Layer *L = layer_get(d, l);
    bool ok = L && i < L->npl;
    *nv = ok ? (uint16_t)L->pls[i].nv : 0; *closed = ok && L->pls[i].closed; *rgb = ok ? L->pls[i].rgb : BY_LAYER;
    return ok;
}

API bool ProjectGetPolylineVertex(Doc *d, uint16_t l, uint16_t i, uint16_t v, double *e, double *n, double *z)
{
    Layer *L = layer_get(d, l);
    bool ok = L && i < L->npl && v < L->pls[i].nv;
    Vtx p = ok ? L->pls[i].v[v] : (Vtx){ 0, 0, 0 };
    *e = p.e; *n = p.n; *z = p.z;
    return ok;
}

API bool ProjectGetLabel(Doc *d, uint16_t l, uint16_t i, const uint16_t **text, double *e, double *n, double *rot,
                         double *height, uint32_t *rgb)
{
    Layer *L = layer_get(d, l);
    bool ok = L && i < L->nlb;
    const Label *lb = ok ? &L->lbs[i] : NULL;
    *text = ok ? lb->text.w : EMPTY; *e = ok ? lb->p.e : 0; *n = ok ? lb->p.n : 0;
    *rot = ok ? lb->rot : 0; *height = ok ? lb->height : 0; *rgb = ok ? lb->rgb : BY_LAYER;
    return ok;
}

/* ---- TIN ---- */
API Tin *TinNew(void) { return tin_new(); }
API void TinDelete(Tin *t) { tin_free(t); }
API const uint16_t *TinGetName(Tin *t) { return t->name.w; }
API int TinGetNumberOfPoints(Tin *t) { return t->np; }
API int TinGetNumberOfTriangles(Tin *t) { return t->nt; }

API bool TinGetExtents(Tin *t, double *x0, double *y0, double *x1, double *y1)
{
    *x0 = *y0 = INFINITY; *x1 = *y1 = -INFINITY;
    for (int i = 0; i < t->np; i++) {
        double x = t->xyz[3 * i], y = t->xyz[3 * i + 1];
        if (x < *x0) *x0 = x;
        if (x > *x1) *x1 = x;
        if (y < *y0) *y0 = y;
        if (y > *y1) *y1 = y;
    }
    return t->np > 0;
}

API bool TinGetNthPoint(Tin *t, int i, double *x, double *y, double *z)
{
    bool ok = i >= 0 && i < t->np;
    *x = ok ? t->xyz[3 * i] : 0; *y = ok ? t->xyz[3 * i + 1] : 0; *z = ok ? t->xyz[3 * i + 2] : 0;
    return ok;
}

API bool TinGetNthTriangle(Tin *t, int i, int *a, int *b, int *c)
{
    bool ok = i >= 0 && i < t->nt;
    *a = ok ? t->tri[3 * i] : -1; *b = ok ? t->tri[3 * i + 1] : -1; *c = ok ? t->tri[3 * i + 2] : -1;
    return ok;
}

API bool TinSetTinData(Tin *t, const char *name, const double *xyz, int nxyz, const int *tri, int ntri, const int *brk, int nbrk)
{
    tin_clear(t);
    str_set(&t->name, name);
    t->np = nxyz / 3; t->nt = ntri / 3; t->nb = nbrk;
    t->xyz = malloc((size_t)t->np * 3 * sizeof(double) + 1); memcpy(t->xyz, xyz, (size_t)t->np * 3 * sizeof(double));
    t->tri = malloc((size_t)t->nt * 3 * sizeof(int) + 1); memcpy(t->tri, tri, (size_t)t->nt * 3 * sizeof(int));
    t->brk = malloc((size_t)nbrk * sizeof(int) + 1); memcpy(t->brk, brk, (size_t)nbrk * sizeof(int));
    return true;
}

API bool TinWriteTN3(Tin *t, const char *path) { return write_file(path, "TN3", NULL, t); }

/* ---- points ---- */
API Doc *PointsNew(void) { return doc_new(); }
API void PointsDelete(Doc *d) { doc_free(d); }
API const uint16_t *PointsGetName(Doc *d) { return d->name.w; }
API uint32_t PointsGetTotalNumberOfPoints(Doc *d) { return ProjectGetNumberOfPoints(d, ALL_LAYERS); }
API int PointsAddLayer(Doc *d, const char *name) { return add_layer(d, name, true, 0xFFFFFF); }

API int PointsAddPoint(Doc *d, int layer, int num, const char *name, double x, double y, double z)
{
    Layer *L = layer_at(d, layer);
    if (!L) return -1;
    add_point(L, num, name, "", (Vtx){ x, y, z }, BY_LAYER);
    return L->np - 1;
}

API bool PointsWritePT3(Doc *d, const char *path) { return write_file(path, "PT3", d, NULL); }

/* ---- linework ---- */
API Doc *LineworkNew(void) { return doc_new(); }
API void LineworkDelete(Doc *d) { doc_free(d); }
API int LineworkAddLayer(Doc *d, const char *name) { return add_layer(d, name, true, 0xFFFFFF); }

API int LineworkAddPolyline(Doc *d, int layer, uint32_t rgb)
{
    Layer *L = layer_at(d, layer);
    if (!L) return -1;
    PUSH(L->pls, L->npl, L->cpl)->rgb = rgb;
    return L->npl - 1;
}

/* The wrapper's trailing value (always 0.0) is not kept by this stand-in. */
API int LineworkAddPolylineVertex(Doc *d, int layer, int line, double x, double y, double z, double w)
{
    (void)w;
    Layer *L = layer >= 0 && layer < d->nl ? &d->layers[layer] : NULL;
    if (!L || line < 0 || line >= L->npl) return -1;
    Polyline *pl = &L->pls[line];
    *PUSH(pl->v, pl->nv, pl->cv) = (Vtx){ x, y, z };
    return pl->nv - 1;
}

API bool LineworkWriteLN3(Doc *d, const char *path) { return write_file(path, "LN3", d, NULL); }

/* ---- localization: a local tangent plane at the origin, then a similarity transform and an inclined plane ---- */
#define EARTH_RADIUS 6378137.0
API Loc *LocalizationNew(void) { Loc *l = malloc(sizeof *l); loc_init(l); return l; }
API void LocalizationDelete(Loc *l) { free(l); }
API int LocalizationGetNumberOfControlPoints(Loc *l) { return l->ncp; }
API double LocalizationGetOriginEast(Loc *l) { return l->oe; }
API double LocalizationGetOriginNorth(Loc *l) { return l->on; }
API double LocalizationGetOriginLat(Loc *l) { return l->olat; }
API double LocalizationGetOriginLon(Loc *l) { return l->olon; }
API double LocalizationGetHorizontalScale(Loc *l) { return l->hs; }
API double LocalizationGetHorizontalRotation(Loc *l) { return l->hr; }
API double LocalizationGetVerticalHeightAdjustment(Loc *l) { return l->vadj; }
API double LocalizationGetVerticalSlopeNorth(Loc *l) { return l->vsn; }
API double LocalizationGetVerticalSlopeEast(Loc *l) { return l->vse; }
API double LocalizationGetMaxHorizontalResidual(Loc *l) { return l->mhr; }
API double LocalizationGetMaxVerticalResidual(Loc *l) { return l->mvr; }

API void LocalizationForward(Loc *l, double lat, double lon, double h, double *n, double *e, double *z)
{
    double dn = (lat - l->olat) * EARTH_RADIUS, de = (lon - l->olon) * EARTH_RADIUS * cos(l->olat);
    double c = cos(l->hr) * l->hs, s = sin(l->hr) * l->hs, N = c * dn - s * de, E = s * dn + c * de;
    *n = l->on + N; *e = l->oe + E;
    *z = h + l->vadj + l->vsn * N + l->vse * E;
}

API void LocalizationReverse(Loc *l, double n, double e, double z, double *lat, double *lon, double *h)
{
    double N = n - l->on, E = e - l->oe, c = cos(l->hr) / l->hs, s = sin(l->hr) / l->hs;
    *lat = l->olat + (c * N + s * E) / EARTH_RADIUS;
    *lon = l->olon + (c * E - s * N) / (EARTH_RADIUS * cos(l->olat));
    *h = z - l->vadj - l->vsn * N - l->vse * E;
}
