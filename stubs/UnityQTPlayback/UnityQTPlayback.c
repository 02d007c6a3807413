/* Stand-in for the native QuickTime movie plug-in (UnityQTPlayback) that TexturePlayback imports:
   it draws nothing; it knows an Ogg movie's length and plays it on the monotonic clock. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

typedef struct { char *path; double length, played, started; int playing; } Movie;
static Movie *movie;

static double now(void) {
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static uint64_t le(const unsigned char *p, int n) {
    uint64_t v = 0;
    while (n--) v = v << 8 | p[n];
    return v;
}

/* Length in seconds of the Vorbis stream of an Ogg file, or -1 when it cannot be read. */
static double ogg_length(const unsigned char *b, size_t n) {
    size_t i, page = 0;
    for (i = 0; i + 16 <= n; i++) {             /* the identification header, and its page */
        if (!memcmp(b + i, "OggS", 4)) page = i;
        else if (!memcmp(b + i, "\x01vorbis", 7) && !memcmp(b + page, "OggS", 4)) break;
    }
    if (i + 16 > n) return -1;
    uint64_t serial = le(b + page + 14, 4), rate = le(b + i + 12, 4), granule;
    for (i = n - 27 + 1; i-- > 0;)              /* the last page of that stream with a position */
        if (!memcmp(b + i, "OggS", 4) && le(b + i + 14, 4) == serial && (granule = le(b + i + 6, 8)) != UINT64_MAX)
            return rate ? (double)granule / rate : -1;
    return -1;
}

void DisposeResources(void) {
    if (movie) free(movie->path);
    free(movie);
    movie = NULL;
}

/* 0 when the movie is ready; 1 when the file cannot be read, 2 when its length is unknown. */
int SetMovie(const char *path, int width, int height, int textureID) {
    (void)width; (void)height; (void)textureID;
    DisposeResources();
    struct stat st;
    FILE *f = path && !stat(path, &st) && S_ISREG(st.st_mode) ? fopen(path, "rb") : NULL;
    if (!f) return 1;
    size_t n = st.st_size;
    unsigned char *b = malloc(n + 1);
    if (b && fread(b, 1, n, f) != n) n = 0;
    fclose(f);
    double length = n > 27 && b ? ogg_length(b, n) : -1;
    free(b);
    if (!n) return 1;
    if (length < 0) return 2;
    movie = calloc(1, sizeof *movie);
    movie->path = strdup(path);
    movie->length = length;
    return 0;
}

void UpdateTexture(int textureID) { (void)textureID; }   /* no picture to draw */

void StartMoviePlaying(void) {
    if (!movie || movie->playing) return;
    if (movie->played >= movie->length) movie->played = 0;
    movie->started = now();
    movie->playing = 1;
}

void StopMoviePlaying(void) {
    if (!movie || !movie->playing) return;
    movie->played += now() - movie->started;
    movie->playing = 0;
}

/* C# marshals its bool return as a 4-byte int. */
int IsMovieDonePlaying(void) {
    if (!movie) return 1;
    return movie->played + (movie->playing ? now() - movie->started : 0) >= movie->length;
}
