/*
 * Stand-in for the native ECW SDK (NCSEcw), which can't be had. It exports the NCScbm* entry points
 * EcwSdkNet declares, over an uncompressed raster of its own format (not ECW or JPEG 2000):
 *   "NCSRAW1\0", uint32 width, height, bands (1, 3 or 4), cell units (CellSizeUnits),
 *   double cell increment x, y, origin x, y; then the rows top down, width*bands bytes each (R,G,B[,A]).
 * A view is sampled nearest-neighbour; each ReadViewLine call returns its next line. Built by build.sh.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define API __attribute__((visibility("default")))
enum { READ_OK = 0, READ_FAILED = 1 };
enum { NCS_SUCCESS = 0, NCS_FILE_OPEN_FAILED = 1, NCS_FILE_INVALID = 2, NCS_INVALID_SETVIEW = 3 };

typedef struct { uint32_t nSizeX, nSizeY; uint16_t nBands, nCompressionRate; int32_t eCellSizeUnits;
                 double fCellIncrementX, fCellIncrementY, fOriginX, fOriginY; char *szDatum, *szProjection; } FileInfo;
typedef struct View View;
typedef int (*Refresh)(View *);
struct View { FILE *f; FileInfo info; Refresh refresh; uint32_t tlx, tly, brx, bry, w, h, line; uint8_t *row; };

API int NCScbmOpenFileView(const char *path, View **out, Refresh refresh)
{
    char magic[8]; uint32_t head[4]; double geo[4];
    FILE *f = fopen(path, "rb");
    if (!f) return NCS_FILE_OPEN_FAILED;
    if (fread(magic, 8, 1, f) != 1 || memcmp(magic, "NCSRAW1", 8) || fread(head, 4, 4, f) != 4 || fread(geo, 8, 4, f) != 4
        || !head[0] || !head[1] || (head[2] != 1 && head[2] != 3 && head[2] != 4)) { fclose(f); return NCS_FILE_INVALID; }
    View *v = calloc(1, sizeof *v);
    v->f = f; v->refresh = refresh;
    v->info = (FileInfo){ head[0], head[1], (uint16_t)head[2], 1, (int32_t)head[3], geo[0], geo[1], geo[2], geo[3], "RAW", "RAW" };
    v->row = malloc((size_t)head[0] * head[2]);
    *out = v;
    return NCS_SUCCESS;
}

API int NCScbmGetViewFileInfo(View *v, FileInfo **info) { *info = &v->info; return NCS_SUCCESS; }

API int NCScbmSetFileView(View *v, uint32_t nBands, uint32_t *bands, uint32_t tlx, uint32_t tly, uint32_t brx, uint32_t bry, uint32_t w, uint32_t h)
{
    (void)nBands; (void)bands;
    if (tlx > brx || tly > bry || brx >= v->info.nSizeX || bry >= v->info.nSizeY || !w || !h) return NCS_INVALID_SETVIEW;
    v->tlx = tlx; v->tly = tly; v->brx = brx; v->bry = bry; v->w = w; v->h = h; v->line = 0;
    if (v->refresh) v->refresh(v);
    return NCS_SUCCESS;
}

/* Reads the view's next line into out as B,G,R (4 bytes with A when alpha is set). */
static int read_line(View *v, uint8_t *out, int alpha)
{
    if (v->line >= v->h) return READ_FAILED;
    uint32_t nb = v->info.nBands, y = v->tly + (uint32_t)((uint64_t)v->line++ * (v->bry - v->tly + 1) / v->h);
    if (fseek(v->f, 56 + (long)y * v->info.nSizeX * nb, SEEK_SET) || fread(v->row, (size_t)v->info.nSizeX * nb, 1, v->f) != 1) return READ_FAILED;
    for (uint32_t i = 0; i < v->w; i++) {
        const uint8_t *p = v->row + (size_t)(v->tlx + (uint32_t)((uint64_t)i * (v->brx - v->tlx + 1) / v->w)) * nb;
        *out++ = p[nb >= 3 ? 2 : 0]; *out++ = p[nb >= 3 ? 1 : 0]; *out++ = p[0];
        if (alpha) *out++ = nb == 4 ? p[3] : 255;
    }
    return READ_OK;
}

API int NCScbmReadViewLineBGR(View *v, uint8_t *bgr) { return read_line(v, bgr, 0); }
API int NCScbmReadViewLineBGRA(View *v, uint32_t *bgra) { return read_line(v, (uint8_t *)bgra, 1); }

API int NCScbmCloseFileView(View *v)
{
    fclose(v->f); free(v->row); free(v);
    return NCS_SUCCESS;
}
