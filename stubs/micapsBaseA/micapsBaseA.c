/* Stand-in for the host's native county-boundary library micapsBaseA, which ships with the host
 * program and can't be had. It reads a plain text file of county rings (see countyregion.txt) and
 * answers the lookups that the plug-in calls. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    char *name;
    int count;
    float *points; /* lon,lat pairs */
} Ring;

static Ring *rings;
static int ringCount;
static float *boundary; /* the buffer last handed out by getAllRegionBoundaryByName */

static void clearRings(void)
{
    for (int i = 0; i < ringCount; i++) {
        free(rings[i].name);
        free(rings[i].points);
    }
    free(rings);
    rings = NULL;
    ringCount = 0;
}

/* Loads the rings of a file (backslashes in the path are separators); the number of rings, or -1. */
int readRegionData(const char *file)
{
    char path[4096], line[16384];
    snprintf(path, sizeof path, "%s", file);
    for (char *c = path; *c; c++)
        if (*c == '\\') *c = '/';
    FILE *f = fopen(path, "r");
    if (!f) return -1;
    clearRings();
    while (fgets(line, sizeof line, f)) {
        char *token = strtok(line, " \t\r\n");
        if (!token || token[0] == '#') continue;
        Ring ring = { strdup(token), 0, NULL };
        while ((token = strtok(NULL, " \t\r\n"))) {
            ring.points = realloc(ring.points, sizeof(float) * 2 * (ring.count + 1));
            if (sscanf(token, "%f,%f", &ring.points[2 * ring.count], &ring.points[2 * ring.count + 1]) == 2)
                ring.count++;
        }
        rings = realloc(rings, sizeof(Ring) * (ringCount + 1));
        rings[ringCount++] = ring;
    }
    fclose(f);
    return ringCount;
}

static int inside(const Ring *r, float x, float y)
{
    int in = 0;
    for (int i = 0, j = r->count - 1; i < r->count; j = i++) {
        float xi = r->points[2 * i], yi = r->points[2 * i + 1];
        float xj = r->points[2 * j], yj = r->points[2 * j + 1];
        if ((yi > y) != (yj > y) && x < (xj - xi) * (y - yi) / (yj - yi) + xi) in = !in;
    }
    return in;
}

/* The name of the county holding the point, malloc'd for the caller to free, or NULL. */
char *countyNameFromRegion(float lon, float lat)
{
    for (int i = 0; i < ringCount; i++)
        if (inside(&rings[i], lon, lat)) return strdup(rings[i].name);
    return NULL;
}

/* All rings of a county as [rings, n1, lon,lat x n1, n2, ...], with the number of points in
 * *pntNum; NULL for an unknown name. The buffer stays valid until the next call. */
float *getAllRegionBoundaryByName(const char *name, int *pntNum)
{
    int found = 0, points = 0;
    for (int i = 0; i < ringCount; i++)
        if (strcmp(rings[i].name, name) == 0) {
            found++;
            points += rings[i].count;
        }
    *pntNum = points;
    if (!found) return NULL;
    free(boundary);
    boundary = malloc(sizeof(float) * (1 + found + 2 * points));
    int at = 0;
    boundary[at++] = (float)found;
    for (int i = 0; i < ringCount; i++)
        if (strcmp(rings[i].name, name) == 0) {
            boundary[at++] = (float)rings[i].count;
            memcpy(&boundary[at], rings[i].points, sizeof(float) * 2 * rings[i].count);
            at += 2 * rings[i].count;
        }
    return boundary;
}
