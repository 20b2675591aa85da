/* Stand-in for Files.dll, the firmware-image library: reads and writes Intel HEX,
   Motorola S-record and binary files, parses .ATmap flash maps, and builds and filters
   images from a mapping, as src/RenvaTix (Files.cs, CFiles.cs, CProgramFile.cs,
   CUserSystemDataFile.cs, CMapping.cs) calls it. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define NOERROR 0x12340000u
#define BADSUFFIX 0x12346002u
#define UNABLETOOPENFILE 0x12346003u
#define BADFORMAT 0x12346005u
#define BADPARAMETER 0x12346008u

#define BIN_BASE 0x08000000u
#define EXT_BASE 0x08400000u

/* Layouts of Files.cs (LayoutKind.Sequential, CharSet.Ansi). */
typedef struct {
    uint32_t dwAddress;
    uint32_t dwDataLength;
    uint8_t *Data;
} IMAGEELEMENT;

typedef struct {
    char Name[260];
    uint32_t dwStartAddress;
    uint32_t dwAliasedAddress;
    uint32_t dwSectorIndex;
    uint32_t dwSectorSize;
    uint8_t bSectorType;
    int32_t UseForOperation;
    int32_t UseForErase;
    int32_t UseForUpload;
    int32_t UseForEraseProgramProtect;
} MAPPINGSECTOR;

typedef struct {
    uint8_t nAlternate;
    char Name[260];
    uint32_t NbSectors;
    MAPPINGSECTOR *pSectors;
} MAPPING;

/* An image: its elements, each a run of bytes at an address. */
typedef struct {
    uint32_t addr, len, cap;
    uint8_t *data;
} ELEM;

typedef struct {
    char name[260];
    uint32_t n, cap;
    ELEM *e;
} IMAGE;

enum { T_NONE, T_HEX, T_SREC, T_BIN };

static const char *winpath(const char *path, char *buf, size_t size)
{
    char *s;
    snprintf(buf, size, "%s", path);
    for (s = buf; *s; s++)
        if (*s == '\\')
            *s = '/';
    return buf;
}

static int suffix(const char *path)
{
    const char *s = strrchr(path, '.');
    if (!s)
        return T_NONE;
    if (!strcasecmp(s, ".hex"))
        return T_HEX;
    if (!strcasecmp(s, ".s19") || !strcasecmp(s, ".srec"))
        return T_SREC;
    if (!strcasecmp(s, ".bin"))
        return T_BIN;
    return T_NONE;
}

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

/* Inserts an element at rank holding a copy of data, or 0xFF bytes when data is NULL. */
static void img_insert(IMAGE *im, uint32_t rank, uint32_t addr, uint32_t len, const uint8_t *data)
{
    ELEM *e;
    if (im->n == im->cap) {
        im->cap = im->cap ? 2 * im->cap : 16;
        im->e = realloc(im->e, im->cap * sizeof(ELEM));
    }
    memmove(im->e + rank + 1, im->e + rank, (im->n - rank) * sizeof(ELEM));
    e = &im->e[rank];
    e->addr = addr;
    e->len = e->cap = len;
    e->data = malloc(len ? len : 1);
    if (data)
        memcpy(e->data, data, len);
    else
        memset(e->data, 0xFF, len);
    im->n++;
}

static void img_clear(IMAGE *im)
{
    uint32_t i;
    for (i = 0; i < im->n; i++)
        free(im->e[i].data);
    free(im->e);
    im->e = NULL;
    im->n = im->cap = 0;
}

/* Adds bytes read from a file, extending the last element when they follow it. */
static void img_put(IMAGE *im, uint32_t addr, const uint8_t *data, uint32_t len)
{
    ELEM *e = im->n ? &im->e[im->n - 1] : NULL;
    if (!len)
        return;
    if (!e || (uint64_t)e->addr + e->len != addr) {
        img_insert(im, im->n, addr, len, data);
        return;
    }
    if (e->len + len > e->cap) {
        e->cap = 2 * (e->len + len);
        e->data = realloc(e->data, e->cap);
    }
    memcpy(e->data + e->len, data, len);
    e->len += len;
}

static int by_addr(const void *a, const void *b)
{
    uint32_t x = ((const ELEM *)a)->addr, y = ((const ELEM *)b)->addr;
    return x < y ? -1 : x > y;
}

/* Sorts the elements by address and joins those that touch or overlap. */
static void img_sort(IMAGE *im, int join)
{
    uint32_t i, k = 0;
    qsort(im->e, im->n, sizeof(ELEM), by_addr);
    for (i = 1; join && i < im->n; i++) {
        ELEM *p = &im->e[k], *e = &im->e[i];
        uint64_t end = (uint64_t)p->addr + p->len, eend = (uint64_t)e->addr + e->len;
        if (e->addr > end) {
            im->e[++k] = *e;
            continue;
        }
        if (eend > end) {
            p->cap = p->len = (uint32_t)(eend - p->addr);
            p->data = realloc(p->data, p->cap);
        }
        memcpy(p->data + (e->addr - p->addr), e->data, e->len);
        free(e->data);
    }
    if (join && im->n)
        im->n = k + 1;
}

/* Reads the hex digits of a record into b; returns the number of bytes or -1. */
static int hexbytes(const char *s, uint8_t *b, int max)
{
    int n = 0;
    unsigned v;
    while (*s) {
        if (n == max || !isxdigit((unsigned char)s[0]) || !isxdigit((unsigned char)s[1]) || sscanf(s, "%2x", &v) != 1)
            return -1;
        b[n++] = (uint8_t)v;
        s += 2;
    }
    return n;
}

static uint32_t read_hex(FILE *f, IMAGE *im)
{
    char line[1024], *s;
    uint8_t b[261];
    uint32_t base = 0, sum;
    int n, i;
    while (fgets(line, sizeof line, f)) {
        s = trim(line);
        if (!*s)
            continue;
        if (*s != ':' || (n = hexbytes(s + 1, b, sizeof b)) < 5 || b[0] + 5 != n)
            return BADFORMAT;
        for (sum = 0, i = 0; i < n; i++)
            sum += b[i];
        if (sum & 0xFF)
            return BADFORMAT;
        switch (b[3]) {
        case 0:
            img_put(im, base + (b[1] << 8 | b[2]), b + 4, b[0]);
            break;
        case 1:
            return NOERROR;
        case 2:
        case 4:
            if (b[0] != 2)
                return BADFORMAT;
            base = (uint32_t)(b[4] << 8 | b[5]) << (b[3] == 2 ? 4 : 16);
            break;
        case 3:
        case 5:
            break;
        default:
            return BADFORMAT;
        }
    }
    return NOERROR;
}

static uint32_t read_srec(FILE *f, IMAGE *im)
{
    static const int alen[10] = { 2, 2, 3, 4, 0, 2, 3, 4, 3, 2 };
    char line[1024], *s;
    uint8_t b[256];
    uint32_t sum, addr;
    int n, i, t, a;
    while (fgets(line, sizeof line, f)) {
        s = trim(line);
        if (!*s)
            continue;
        if (s[0] != 'S' || !isdigit((unsigned char)s[1]) || (n = hexbytes(s + 2, b, sizeof b)) < 1 || b[0] + 1 != n)
            return BADFORMAT;
        t = s[1] - '0';
        a = alen[t];
        for (sum = 0, i = 0; i < n; i++)
            sum += b[i];
        if ((sum & 0xFF) != 0xFF || !a || b[0] < a + 1)
            return BADFORMAT;
        if (t >= 1 && t <= 3) {
            for (addr = 0, i = 1; i <= a; i++)
                addr = addr << 8 | b[i];
            img_put(im, addr, b + 1 + a, b[0] - a - 1);
        }
    }
    return NOERROR;
}

static uint32_t read_bin(FILE *f, IMAGE *im)
{
    long size;
    uint8_t *buf;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    rewind(f);
    buf = malloc(size ? size : 1);
    if (fread(buf, 1, size, f) == (size_t)size)
        img_put(im, BIN_BASE, buf, (uint32_t)size);
    free(buf);
    return NOERROR;
}

uint32_t FILES_ImageFromFile(const char *pPathFile, IMAGE **pImage, uint8_t nAlternate)
{
    char path[4096];
    int type = suffix(pPathFile);
    FILE *f;
    IMAGE *im;
    uint32_t r;
    (void)nAlternate;
    *pImage = NULL;
    if (type == T_NONE)
        return BADSUFFIX;
    f = fopen(winpath(pPathFile, path, sizeof path), "rb");
    if (!f)
        return UNABLETOOPENFILE;
    im = calloc(1, sizeof *im);
    r = type == T_HEX ? read_hex(f, im) : type == T_SREC ? read_srec(f, im) : read_bin(f, im);
    fclose(f);
    if (r != NOERROR) {
        img_clear(im);
        free(im);
        return r;
    }
    img_sort(im, 1);
    *pImage = im;
    return NOERROR;
}

static void hex_record(FILE *f, uint8_t type, uint32_t off, const uint8_t *d, uint32_t n)
{
    uint32_t sum = n + (off >> 8 & 0xFF) + (off & 0xFF) + type, i;
    fprintf(f, ":%02X%04X%02X", n, off & 0xFFFF, type);
    for (i = 0; i < n; i++) {
        fprintf(f, "%02X", d[i]);
        sum += d[i];
    }
    fprintf(f, "%02X\n", -sum & 0xFF);
}

static void srec_record(FILE *f, char type, uint32_t addr, const uint8_t *d, uint32_t n)
{
    uint32_t sum = n + 5, i;
    fprintf(f, "S%c%02X%08X", type, n + 5, addr);
    for (i = 0; i < 4; i++)
        sum += addr >> (8 * i) & 0xFF;
    for (i = 0; i < n; i++) {
        fprintf(f, "%02X", d[i]);
        sum += d[i];
    }
    fprintf(f, "%02X\n", ~sum & 0xFF);
}

uint32_t FILES_ImageToFile(const char *pPathFile, IMAGE *im)
{
    char path[4096];
    int type = suffix(pPathFile);
    uint32_t i, off, k, hi = 0, lo = UINT32_MAX;
    uint64_t top = 0;
    int first = 1;
    uint8_t ext[2], *buf;
    FILE *f;
    if (!im)
        return BADPARAMETER;
    if (type == T_NONE)
        return BADSUFFIX;
    f = fopen(winpath(pPathFile, path, sizeof path), "wb");
    if (!f)
        return UNABLETOOPENFILE;
    if (type == T_SREC)
        fprintf(f, "S0030000FC\n");
    for (i = 0; i < im->n && type != T_BIN; i++) {
        ELEM *e = &im->e[i];
        for (off = 0; off < e->len; off += k) {
            uint32_t a = e->addr + off;
            k = e->len - off < 16 ? e->len - off : 16;
            if (type == T_SREC) {
                srec_record(f, '3', a, e->data + off, k);
                continue;
            }
            if (0x10000 - (a & 0xFFFF) < k)
                k = 0x10000 - (a & 0xFFFF);
            if (first || a >> 16 != hi) {
                hi = a >> 16;
                first = 0;
                ext[0] = hi >> 8;
                ext[1] = hi & 0xFF;
                hex_record(f, 4, 0, ext, 2);
            }
            hex_record(f, 0, a, e->data + off, k);
        }
    }
    if (type == T_HEX)
        fprintf(f, ":00000001FF\n");
    if (type == T_SREC)
        fprintf(f, "S70500000000FA\n");
    if (type == T_BIN && im->n) {
        for (i = 0; i < im->n; i++) {
            if (im->e[i].addr < lo)
                lo = im->e[i].addr;
            if ((uint64_t)im->e[i].addr + im->e[i].len > top)
                top = (uint64_t)im->e[i].addr + im->e[i].len;
        }
        buf = malloc(top - lo ? top - lo : 1);
        memset(buf, 0xFF, top - lo);
        for (i = 0; i < im->n; i++)
            memcpy(buf + (im->e[i].addr - lo), im->e[i].data, im->e[i].len);
        fwrite(buf, 1, top - lo, f);
        free(buf);
    }
    fclose(f);
    return NOERROR;
}

uint32_t FILES_CreateImage(IMAGE **pHandle, uint8_t nAlternate)
{
    (void)nAlternate;
    *pHandle = calloc(1, sizeof(IMAGE));
    return NOERROR;
}

/* One 0xFF element per mapping sector, in mapping order, then ExtFlashSize (KB) / 4
   elements of 4 KB from EXT_BASE. */
uint32_t FILES_CreateImageFromMapping(IMAGE **pHandle, MAPPING *pMapping, int32_t ExtFlashSize)
{
    IMAGE *im;
    uint32_t i;
    int32_t j;
    *pHandle = NULL;
    if (!pMapping)
        return BADPARAMETER;
    im = calloc(1, sizeof *im);
    for (i = 0; i < pMapping->NbSectors; i++)
        img_insert(im, im->n, pMapping->pSectors[i].dwStartAddress, pMapping->pSectors[i].dwSectorSize, NULL);
    for (j = 0; j < ExtFlashSize / 4; j++)
        img_insert(im, im->n, EXT_BASE + 4096u * j, 4096, NULL);
    *pHandle = im;
    return NOERROR;
}

/* Keeps what lies inside the mapping's sectors and from EXT_BASE on (bank 3, 4 KB sectors),
   one element per piece of a sector, in ascending order; with bTruncateLeadFFForUpgrade,
   pieces that are all 0xFF are dropped. */
uint32_t FILES_FilterImageForOperation(IMAGE *im, MAPPING *pMapping, uint32_t Operation, int32_t bTruncateLeadFFForUpgrade)
{
    IMAGE out = { { 0 }, 0, 0, NULL };
    uint32_t i, j, k;
    (void)Operation;
    if (!im || !pMapping)
        return BADPARAMETER;
    for (i = 0; i < im->n; i++) {
        ELEM *e = &im->e[i];
        uint64_t end = (uint64_t)e->addr + e->len;
        uint32_t nb3 = end > EXT_BASE ? (uint32_t)((end - EXT_BASE + 4095) / 4096) : 0;
        for (j = 0; j < pMapping->NbSectors + nb3; j++) {
            MAPPINGSECTOR b3 = { .dwStartAddress = EXT_BASE + 4096u * (j - pMapping->NbSectors), .dwSectorSize = 4096 };
            MAPPINGSECTOR *s = j < pMapping->NbSectors ? &pMapping->pSectors[j] : &b3;
            uint64_t lo = e->addr > s->dwStartAddress ? e->addr : s->dwStartAddress;
            uint64_t hi = (uint64_t)e->addr + e->len, shi = (uint64_t)s->dwStartAddress + s->dwSectorSize;
            if (shi < hi)
                hi = shi;
            if (lo >= hi)
                continue;
            for (k = 0; bTruncateLeadFFForUpgrade && k < hi - lo && e->data[lo - e->addr + k] == 0xFF; k++)
                ;
            if (bTruncateLeadFFForUpgrade && k == hi - lo)
                continue;
            img_insert(&out, out.n, (uint32_t)lo, (uint32_t)(hi - lo), e->data + (lo - e->addr));
        }
    }
    img_sort(&out, 0);
    img_clear(im);
    im->e = out.e;
    im->n = out.n;
    im->cap = out.cap;
    return NOERROR;
}

uint32_t FILES_DestroyImage(IMAGE **pHandle)
{
    if (*pHandle) {
        img_clear(*pHandle);
        free(*pHandle);
    }
    *pHandle = NULL;
    return NOERROR;
}

uint32_t FILES_SetImageName(IMAGE *im, const char *Name)
{
    if (!im)
        return BADPARAMETER;
    snprintf(im->name, sizeof im->name, "%s", Name ? Name : "");
    return NOERROR;
}

uint32_t FILES_GetImageNbElement(IMAGE *im, uint32_t *pNbElements)
{
    if (!im)
        return BADPARAMETER;
    *pNbElements = im->n;
    return NOERROR;
}

/* Inserts the element at dwRank (or at the end) or replaces the one there, copying the data. */
uint32_t FILES_SetImageElement(IMAGE *im, uint32_t dwRank, int32_t bInsert, IMAGEELEMENT Element)
{
    ELEM *e;
    if (!im || (!Element.Data && Element.dwDataLength))
        return BADPARAMETER;
    if (bInsert) {
        img_insert(im, dwRank < im->n ? dwRank : im->n, Element.dwAddress, Element.dwDataLength, Element.Data);
        return NOERROR;
    }
    if (dwRank >= im->n)
        return BADPARAMETER;
    e = &im->e[dwRank];
    e->addr = Element.dwAddress;
    e->len = e->cap = Element.dwDataLength;
    e->data = realloc(e->data, e->len ? e->len : 1);
    memcpy(e->data, Element.Data, e->len);
    return NOERROR;
}

/* Sets address and length; copies the bytes only into a buffer that the caller passes. */
uint32_t FILES_GetImageElement(IMAGE *im, uint32_t dwRank, IMAGEELEMENT *pElement)
{
    ELEM *e;
    if (!im || dwRank >= im->n)
        return BADPARAMETER;
    e = &im->e[dwRank];
    if (pElement->Data)
        memcpy(pElement->Data, e->data, e->len);
    pElement->dwAddress = e->addr;
    pElement->dwDataLength = e->len;
    return NOERROR;
}

/* A number of a .ATmap file: "0x" hex, else in the given base. */
static uint32_t num(const char *s, int base)
{
    if (s[0] == '0' && (s[1] == 'x' || s[1] == 'X'))
        return (uint32_t)strtoul(s + 2, NULL, 16);
    return (uint32_t)strtoul(s, NULL, base);
}

/* Parses a .ATmap file: [Product] (Name, PacketSize, SectorsPerSector) and one [Sector<n>]
   section per sector in file order (Name, Index, Address, Size, Type; Address and Size in
   hex, Size in bytes). Size gets the sector count; with a MAPPING, its pSectors block,
   which holds that many sectors, is filled in place. */
uint32_t FILES_GetMemoryMapping(const char *pPathFile, int16_t *Size, char *MapName, int16_t *PacketSize,
                                MAPPING *pMapping, uint8_t *SectorsPerSector)
{
    char path[4096], line[1024], *s, *v;
    int product = 0, n = 0;
    MAPPINGSECTOR *sec = NULL;
    FILE *f = fopen(winpath(pPathFile, path, sizeof path), "r");
    if (!f)
        return UNABLETOOPENFILE;
    *PacketSize = 0;
    *SectorsPerSector = 0;
    while (fgets(line, sizeof line, f)) {
        s = trim(line);
        if (*s == '[') {
            if ((v = strchr(s, ']')))
                *v = 0;
            s = trim(s + 1);
            product = !strcasecmp(s, "Product");
            sec = NULL;
            if (!strncasecmp(s, "Sector", 6) && isdigit((unsigned char)s[6])) {
                if (pMapping) {
                    sec = &pMapping->pSectors[n];
                    memset(sec, 0, sizeof *sec);
                    snprintf(sec->Name, sizeof sec->Name, "%s", s);
                    sec->UseForOperation = sec->UseForErase = sec->UseForUpload = sec->UseForEraseProgramProtect = 1;
                }
                n++;
            }
            continue;
        }
        if (*s == ';' || !(v = strchr(s, '=')))
            continue;
        *v++ = 0;
        s = trim(s);
        v = trim(v);
        if (product && !strcasecmp(s, "Name")) {
            snprintf(MapName, 128, "%s", v);
            if (pMapping)
                snprintf(pMapping->Name, sizeof pMapping->Name, "%s", v);
        } else if (product && !strcasecmp(s, "PacketSize"))
            *PacketSize = (int16_t)num(v, 10);
        else if (product && !strcasecmp(s, "SectorsPerSector"))
            *SectorsPerSector = (uint8_t)num(v, 10);
        else if (sec && !strcasecmp(s, "Name"))
            snprintf(sec->Name, sizeof sec->Name, "%s", v);
        else if (sec && !strcasecmp(s, "Index"))
            sec->dwSectorIndex = num(v, 10);
        else if (sec && !strcasecmp(s, "Address"))
            sec->dwStartAddress = sec->dwAliasedAddress = num(v, 16);
        else if (sec && !strcasecmp(s, "Size"))
            sec->dwSectorSize = num(v, 16);
        else if (sec && !strcasecmp(s, "Type"))
            sec->bSectorType = (uint8_t)num(v, 10);
    }
    fclose(f);
    *Size = (int16_t)n;
    if (pMapping)
        pMapping->NbSectors = n;
    return 0;
}
