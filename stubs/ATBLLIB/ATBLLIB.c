/* Stand-in for ATBLLIB.dll, the bootloader library, and for the AT32 chips behind it: three
 * simulated USB DFU devices (AT32F403A with SPIM bank 3, AT32F435 with block erase and the _Ex
 * SLIB status, AT32F455 with OTP and FAP level 2) keeping flash, option bytes, EPP, FAP, SLIB,
 * bank 3 and OTP in memory. Built from the callers in src/RenvaTix and src/ElroNex. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

enum { OK = 0, COM_NOT_OPEN = 1, CANT_OPEN_COM = 3, CMD_NOT_ALLOWED = 19, PARAMS = 33,
       VERIFY_NO = 36, SLIB_ENABLED = 49, SLIB_START = 50, SLIB_DATA = 51, SLIB_END = 52,
       SLIB_PWD = 53, SLIB_DIS_PWD = 65, NO_DFU = 81, DFU_PROTECT = 86, DFU_COMM = 87,
       ERR_WRITE = 163, ERR_ERASE = 164, ERR_ADDRESS = 168 };
enum { R_FLASH = 1, R_B3, R_RO, R_OTP, R_LOCK };
#define FLASH 0x08000000u
#define BANK3 0x08400000u
#define SPIM_MAX 0x1000000u
#define OTP_DATA 0x1FFFE400u
#define OTP_LOCK 0x1FFFF500u
#define NDEV 3

struct dev {
    const char *name; uint8_t id[5]; uint32_t kb, sec, spb, optlen, optaddr; int spim, ex, lvl2, otp;
    uint8_t bid;
    int open, slib, left; uint32_t pwd; uint16_t s0, sd, s1; uint32_t b3size;
    uint8_t *flash, *bank3, opt[256], info[20], bidarea[8], otpd[0x1000], lock[0x80];
};

/* Name; ID bytes (PID = b2 b3 b0 b1, series = b4; bits 6-10 of b0 b1 give the flash size); KB;
 * sector size; sectors per EPP bit; option-byte length and address; SPIM; AT32F435 layout
 * (EPP4.., block erase, _Ex status); FAP level 2; OTP; BID byte. */
static struct dev devs[NDEV] = {
    { "AT32F403ARCT7", { 0x02, 0x42, 0x70, 0x05, 0x07 }, 256, 2048, 2, 24, 0x1FFFF800, 1, 0, 0, 0, 0x4A },
    { "AT32F435RET7", { 0x02, 0xCD, 0x70, 0x08, 0x0D }, 512, 2048, 2, 256, 0x1FFFC000, 0, 1, 0, 0, 0x52 },
    { "AT32F455RCT7", { 0x02, 0x55, 0x70, 0x0F, 0x15 }, 256, 2048, 2, 256, 0x1FFFF800, 0, 0, 1, 1, 0x60 },
};

static void reset_options(struct dev *d)
{
    memset(d->opt, 0xFF, sizeof d->opt);
    d->opt[0] = 0xA5;
}

__attribute__((constructor)) static void load(void)
{
    for (int i = 0; i < NDEV; i++) {
        struct dev *d = &devs[i];
        d->flash = malloc(d->kb * 1024);
        memset(d->flash, 0xFF, d->kb * 1024);
        reset_options(d);
        memset(d->info, 0xFF, sizeof d->info);
        d->info[0] = d->kb & 0xFF;
        d->info[1] = d->kb >> 8;
        for (int j = 0; j < 12; j++)
            d->info[8 + j] = (uint8_t)(0x11 * (i + 1) + j);
        memset(d->bidarea, 0xFF, sizeof d->bidarea);
        d->bidarea[6] = d->bid;
        memset(d->otpd, 0xFF, sizeof d->otpd);
        memset(d->lock, 0xFF, sizeof d->lock);
        d->left = 255;
    }
}

/* The handle of a USB DFU device is its index; serial handles (from SetCOMSettings) are 0x100 + port. */
static int get(void *h, struct dev **d)
{
    intptr_t i = (intptr_t)h;
    if (i >= 0x100)
        return COM_NOT_OPEN;
    if (i < 0 || i >= NDEV)
        return NO_DFU;
    if (!devs[i].open)
        return DFU_COMM;
    *d = &devs[i];
    return OK;
}
#define DEV(h) struct dev *d; { int e_ = get(h, &d); if (e_) return e_; }

static int fap(struct dev *d) { return d->opt[0] != 0xA5; }
static uint32_t nsec(struct dev *d) { return d->kb * 1024 / d->sec; }

/* The EPP bit covering a sector (sectors from 0x8000 are bank-3 sectors), as CUserSystemData maps them. */
static int eppbit(struct dev *d, uint32_t s)
{
    if (s >= 0x8000)
        return 31;
    if (d->ex) {
        uint32_t kb = s * d->sec / 1024;
        return kb < 128 ? (int)(s / d->spb) : 32 + (int)((kb - 128) / 128);
    }
    return s / d->spb < 31 ? (int)(s / d->spb) : 31;
}

static uint8_t *eppbyte(struct dev *d, int b) { return &d->opt[b < 32 ? 4 + b / 8 : 10 + (b - 32) / 8]; }

static int locked(struct dev *d, uint32_t s)
{
    int b = eppbit(d, s);
    if (!((*eppbyte(d, b) >> (b % 8)) & 1))
        return 1;
    return d->slib == 2 && s < 0x8000 && s >= d->s0 && s <= d->s1;
}

/* Memory behind [a, a+n): NULL when the range is not inside one area. */
static uint8_t *region(struct dev *d, uint32_t a, uint32_t n, int *kind)
{
    struct { uint32_t base, size; uint8_t *p; int k; } r[] = {
        { FLASH, d->kb * 1024, d->flash, R_FLASH },
        { BANK3, d->b3size, d->bank3, R_B3 },
        { 0x1FFFB100, sizeof d->bidarea, d->bidarea, R_RO },
        { 0x1FFFF7E0, sizeof d->info, d->info, R_RO },
        { OTP_DATA, d->otp ? sizeof d->otpd : 0, d->otpd, R_OTP },
        { OTP_LOCK, d->otp ? sizeof d->lock : 0, d->lock, R_LOCK },
    };
    for (int i = 0; i < 6; i++)
        if (a >= r[i].base && n <= r[i].size && a - r[i].base <= r[i].size - n) {
            *kind = r[i].k;
            return r[i].p + (a - r[i].base);
        }
    return NULL;
}

/* FAP guards flash and bank 3; with err set, a protected sector in the range fails with err. */
static int check(struct dev *d, int kind, uint32_t a, uint32_t n, int err)
{
    if (kind != R_FLASH && kind != R_B3)
        return OK;
    if (fap(d))
        return DFU_PROTECT;
    uint32_t base = kind == R_FLASH ? FLASH : BANK3, sz = kind == R_FLASH ? d->sec : 4096;
    uint32_t first = kind == R_FLASH ? 0 : 0x8000;
    for (uint32_t s = (a - base) / sz; err && n && s <= (a + n - 1 - base) / sz; s++)
        if (locked(d, first + s))
            return err;
    return OK;
}

static uint8_t *sector(struct dev *d, uint32_t s, uint32_t *len)
{
    if (s >= 0x8000) {
        *len = 4096;
        return d->bank3 && (s - 0x8000) * 4096 < d->b3size ? d->bank3 + (s - 0x8000) * 4096 : NULL;
    }
    *len = d->sec;
    return s < nsec(d) ? d->flash + s * d->sec : NULL;
}

/* A USB DFU link moves about 250 KB a second: 4 ms per KB. */
static void pace(uint32_t n) { usleep(n * 125 / 32); }

static uint32_t crc32(const uint8_t *p, uint32_t n)
{
    uint32_t c = 0xFFFFFFFF;
    while (n--) {
        c ^= (uint32_t)*p++ << 24;
        for (int k = 0; k < 8; k++)
            c = c & 0x80000000 ? (c << 1) ^ 0x04C11DB7 : c << 1;
    }
    return c;
}

/* Links */
uint8_t TARGET_SetComIntType(uint8_t t) { return t <= 4 ? OK : PARAMS; }

uint8_t SetCOMSettings(void **ph, int32_t port, const char *name, int32_t baud, int32_t bits, int32_t parity, float stop)
{
    (void)name; (void)baud; (void)bits; (void)parity; (void)stop;
    *ph = (void *)(intptr_t)(0x100 + port);
    return OK;
}

uint8_t Interface_Open(void *h)
{
    intptr_t i = (intptr_t)h;
    if (i >= 0x100)
        return CANT_OPEN_COM;
    if (i < 0 || i >= NDEV)
        return NO_DFU;
    devs[i].open = 1;
    return OK;
}

uint8_t Interface_Close(void *h)
{
    intptr_t i = (intptr_t)h;
    if (i >= 0 && i < NDEV)
        devs[i].open = 0;
    return OK;
}

int32_t Interface_is_Open(void *h)
{
    intptr_t i = (intptr_t)h;
    return i >= 0 && i < NDEV && devs[i].open;
}

uint8_t SetTimeOut(void *h, uint32_t ms) { (void)h; (void)ms; return OK; }
uint8_t ATBL_SetRts(void *h, uint8_t v) { (void)h; (void)v; return OK; }
uint8_t ATBL_SetDtr(void *h, uint8_t v) { (void)h; (void)v; return OK; }
uint8_t ATBL_SetFlowControl(void *h, uint8_t v) { (void)h; (void)v; return OK; }
uint8_t ATBL_Init_BL(void *h, uint16_t p1, uint32_t p2, uint8_t p3) { (void)p1; (void)p2; (void)p3; DEV(h); return OK; }
uint8_t ATBL_SetSpeed(void *h, uint64_t speed) { (void)speed; DEV(h); return OK; }
uint8_t ATBL_AT32ISP_TOOL(void *h) { DEV(h); return OK; }
uint8_t SetPaketSize(void *h, uint8_t size) { (void)size; DEV(h); return OK; }

/* Names are rows of 255 characters. Mono copies this char array back as a string ending at its
 * first NUL, so each row is padded with spaces and one NUL follows the last row. */
uint8_t ATBL_GetATDeviceList(uint8_t *num, uint16_t *vid, uint16_t *pid, char *names)
{
    *num = NDEV;
    memset(names, ' ', NDEV * 255);
    names[NDEV * 255] = 0;
    for (int i = 0; i < NDEV; i++) {
        vid[i] = 0x2E3C;
        pid[i] = 0xDF11;
        memcpy(names + i * 255, devs[i].name, strlen(devs[i].name));
    }
    return OK;
}

uint8_t ATBL_FreeDevicesList(void) { return OK; }

/* Identity */
uint8_t ATBL_GET(void *h, uint8_t *ver, int32_t cmds[24])
{
    DEV(h);
    *ver = 0x22;
    for (int i = 0; i < 24; i++)
        cmds[i] = 1;
    cmds[16] = cmds[21] = d->spim;  /* ENABLE_BANK3_CMD, REMAP_ENABLE_CMD */
    cmds[23] = d->lvl2;             /* ACCESS_LEVEL_PROTECT_CMD */
    return OK;
}

/* BidEx 0xFF and Bid 0: the caller then reads the BID from 0x1FFFB100. */
uint8_t ATBL_GET_VER_ROPS(void *h, uint8_t *ver, uint8_t *bidex, uint8_t *bid)
{
    DEV(h);
    *ver = 0x21;
    *bidex = 0xFF;
    *bid = 0;
    return OK;
}

uint8_t ATBL_GET_ID(void *h, uint8_t *size, uint8_t *id)
{
    DEV(h);
    *size = 5;
    if (id)
        memcpy(id, d->id, 5);
    return OK;
}

uint8_t TARGET_GetFlashSize(void *h, uint32_t addr, int32_t *val)
{
    (void)addr;
    DEV(h);
    if (fap(d))
        return CMD_NOT_ALLOWED;
    *val = (int32_t)d->kb;
    return OK;
}

/* Memory */
uint8_t ATBL_UPLOAD(void *h, uint32_t a, uint8_t *p, uint32_t n)
{
    int k, e;
    DEV(h);
    uint8_t *m = region(d, a, n, &k);
    if (!m)
        return ERR_ADDRESS;
    if ((e = check(d, k, a, n, 0)))
        return e;
    pace(n);
    memcpy(p, m, n);
    return OK;
}

/* Flash programs by clearing bits; OTP and lock bytes are written once, and a locked row no more. */
uint8_t ATBL_DNLOAD(void *h, uint32_t a, const uint8_t *p, uint32_t n, int32_t trunc)
{
    int k, e;
    (void)trunc;
    DEV(h);
    uint8_t *m = region(d, a, n, &k);
    if (!m)
        return ERR_ADDRESS;
    if ((e = check(d, k, a, n, ERR_WRITE)))
        return e;
    if (k == R_RO)
        return ERR_WRITE;
    pace(n);
    if (k == R_FLASH || k == R_B3) {
        for (uint32_t i = 0; i < n; i++)
            m[i] &= p[i];
        return OK;
    }
    for (uint32_t i = 0; i < n; i++)
        if (m[i] != p[i] && (m[i] != 0xFF || (k == R_OTP && d->lock[(m - d->otpd + i) / 32] != 0xFF)))
            return ERR_WRITE;
    memcpy(m, p, n);
    return OK;
}

/* With trunc set, the leading 0xFF bytes of the data are not compared (they are not written). */
uint8_t ATBL_VERIFY(void *h, uint32_t a, const uint8_t *p, uint32_t n, int32_t trunc)
{
    int k, e;
    uint32_t i = 0;
    DEV(h);
    uint8_t *m = region(d, a, n, &k);
    if (!m)
        return ERR_ADDRESS;
    if ((e = check(d, k, a, n, 0)))
        return e;
    pace(n);
    while (trunc && i < n && p[i] == 0xFF)
        i++;
    return memcmp(m + i, p + i, n - i) ? VERIFY_NO : OK;
}

/* pSectors holds 16-bit little-endian sector numbers and n counts its bytes; n 0xFFFF (or no
 * list) erases the whole main flash but the sectors of an active SLIB. The sectorSize argument
 * is not needed. */
uint8_t ATBL_ERASE(void *h, uint16_t n, const uint8_t *ps, uint32_t sectorSize)
{
    uint32_t len;
    (void)sectorSize;
    DEV(h);
    if (fap(d))
        return DFU_PROTECT;
    if (n == 0xFFFF || !ps) {
        for (uint32_t s = 0; s < nsec(d); s++)
            if (locked(d, s) && !(d->slib == 2 && s >= d->s0 && s <= d->s1))
                return ERR_ERASE;
        for (uint32_t s = 0; s < nsec(d); s++)
            if (!locked(d, s))
                memset(d->flash + s * d->sec, 0xFF, d->sec);
        return OK;
    }
    if (n % 2)
        return PARAMS;
    for (int pass = 0; pass < 2; pass++)
        for (uint32_t i = 0; i < n; i += 2) {
            uint32_t s = ps[i] | ps[i + 1] << 8;
            uint8_t *m = sector(d, s, &len);
            if (!m)
                return ERR_ADDRESS;
            if (locked(d, s))
                return ERR_ERASE;
            if (pass)
                memset(m, 0xFF, len);
        }
    return OK;
}

/* Erases n 64 KB blocks from the block-aligned address a (AT32F435 only). */
uint8_t ATBL_BLOCK_ERASE(void *h, uint16_t n, uint32_t a)
{
    DEV(h);
    if (!d->ex)
        return CMD_NOT_ALLOWED;
    if (fap(d))
        return DFU_PROTECT;
    uint32_t off = a - FLASH, size = (uint32_t)n * 0x10000;
    if (!n || a < FLASH || off % 0x10000 || off + size > d->kb * 1024)
        return ERR_ADDRESS;
    for (uint32_t s = off / d->sec; s < (off + size) / d->sec; s++)
        if (locked(d, s))
            return ERR_ERASE;
    memset(d->flash + off, 0xFF, size);
    return OK;
}

uint8_t ATBL_GO(void *h, uint32_t a)
{
    int k;
    DEV(h);
    if (!region(d, a, 4, &k) || (k != R_FLASH && k != R_B3))
        return ERR_ADDRESS;
    return fap(d) ? DFU_PROTECT : OK;
}

uint8_t ATBL_ResetMCU(void *h)
{
    DEV(h);
    if (d->slib == 1)
        d->slib = 2;
    return OK;
}

/* Bank 3: the SPIM flash (16 MB, kept while the library is loaded) is seen from 0x08400000 in
 * 4 KB sectors, FlashSize bytes rounded up to a whole sector. */
uint8_t ATBL_EnableBank3(void *h, uint8_t type, uint32_t size, uint32_t da)
{
    (void)type; (void)da;
    DEV(h);
    if (!d->spim)
        return CMD_NOT_ALLOWED;
    if (!size || size > SPIM_MAX)
        return PARAMS;
    if (!d->bank3) {
        d->bank3 = malloc(SPIM_MAX);
        memset(d->bank3, 0xFF, SPIM_MAX);
    }
    d->b3size = (size + 4095) & ~4095u;
    return OK;
}

uint8_t ATBL_SPIMREMAP(void *h, uint8_t flag)
{
    DEV(h);
    if (!d->spim)
        return CMD_NOT_ALLOWED;
    return flag <= 1 ? OK : PARAMS;
}

/* CRC-32 (poly 0x04C11DB7, init 0xFFFFFFFF, MSB first, no reflection, no final XOR) over the bytes
 * of n whole sectors from a, whatever the FAP state; the result goes to p[0..3] little-endian. */
uint8_t ATBL_GetFirmwareCRC(void *h, uint32_t a, uint16_t n, uint8_t *p)
{
    int k;
    DEV(h);
    uint32_t sz = a >= BANK3 ? 4096 : d->sec;
    uint8_t *m = region(d, a, (uint32_t)n * sz, &k);
    if (!m || (k != R_FLASH && k != R_B3) || !n || (a - (k == R_FLASH ? FLASH : BANK3)) % sz)
        return ERR_ADDRESS;
    uint32_t c = crc32(m, n * sz);
    for (int i = 0; i < 4; i++)
        p[i] = (uint8_t)(c >> (8 * i));
    return OK;
}

/* Option bytes, in the flat layout of CUserSystemData: [0] FAP (0xA5 off, 0xCC level 2, else
 * level 1), [4..7] EPP (a clear bit protects), on the AT32F435 also [10..25] EPP4..19. */
uint8_t TARGET_GetUserSystemData(void *h, uint32_t addr, uint8_t *p, int32_t n)
{
    DEV(h);
    if (addr != d->optaddr)
        return ERR_ADDRESS;
    if (n < 0 || (uint32_t)n > d->optlen)
        return PARAMS;
    memcpy(p, d->opt, n);
    return OK;
}

uint8_t TARGET_SetUserSystemData(void *h, uint32_t addr, const uint8_t *p, int32_t n)
{
    DEV(h);
    if (addr != d->optaddr)
        return ERR_ADDRESS;
    if (n < 0 || (uint32_t)n > d->optlen)
        return PARAMS;
    if (fap(d))
        return DFU_PROTECT;
    memcpy(d->opt, p, n);
    return OK;
}

uint8_t TARGET_GetFAPUserSystemData(void *h, uint8_t *f)
{
    DEV(h);
    *f = d->opt[0];
    return OK;
}

uint8_t TARGET_GetEPPUserSystemData(void *h, uint8_t *e0, uint8_t *e1, uint8_t *e2, uint8_t *e3)
{
    DEV(h);
    *e0 = d->opt[4], *e1 = d->opt[5], *e2 = d->opt[6], *e3 = d->opt[7];
    return OK;
}

uint8_t ATBL_ACCESS_PROTECT(void *h)
{
    DEV(h);
    d->opt[0] = 0xFF;
    return OK;
}

uint8_t ATBL_ACCESS_PROTECT_LEVEL(void *h, uint8_t level)
{
    DEV(h);
    if (level == 2 && !d->lvl2)
        return CMD_NOT_ALLOWED;
    if (level != 1 && level != 2)
        return PARAMS;
    d->opt[0] = level == 2 ? 0xCC : 0xFF;
    return OK;
}

/* FAP off: the main flash is erased, the option bytes return to their defaults, SLIB is gone.
 * Level 2 cannot be removed. */
uint8_t ATBL_ACCESS_PERM_UNPROTECT(void *h)
{
    DEV(h);
    if (d->opt[0] == 0xCC)
        return CMD_NOT_ALLOWED;
    memset(d->flash, 0xFF, d->kb * 1024);
    reset_options(d);
    d->slib = 0;
    return OK;
}

/* The bytes are EPP bit numbers (from 0x20 the AT32F435's 128 KB bits); each one protects. */
uint8_t ATBL_ERASEPROGRAM_PROTECT(void *h, uint8_t n, const uint8_t *bits, int32_t numSubOne)
{
    (void)numSubOne;
    DEV(h);
    if (fap(d))
        return DFU_PROTECT;
    for (int i = 0; i < n; i++)
        if (bits[i] > (d->ex ? 32 + 16 * 8 - 1 : 31))
            return PARAMS;
    for (int i = 0; i < n; i++)
        *eppbyte(d, bits[i]) &= (uint8_t)~(1 << (bits[i] % 8));
    return OK;
}

uint8_t ATBL_ERASEPROGRAM_PERM_UNPROTECT(void *h)
{
    DEV(h);
    if (fap(d))
        return DFU_PROTECT;
    memset(d->opt + 4, 0xFF, 4);
    if (d->ex)
        memset(d->opt + 10, 0xFF, 16);
    return OK;
}

/* SLIB: enabled at once (the status says so), protecting its sectors from erase and write after
 * the next ATBL_ResetMCU. A start data sector of 2047 or more means none. */
uint8_t ATBL_EnableSlib(void *h, uint32_t pwd, uint16_t s0, uint16_t sd, uint16_t s1)
{
    DEV(h);
    if (d->slib)
        return SLIB_ENABLED;
    if (s0 >= nsec(d))
        return SLIB_START;
    if (s1 < s0 || s1 >= nsec(d))
        return SLIB_END;
    if (sd < 2047 && (sd < s0 || sd > s1))
        return SLIB_DATA;
    if (pwd == 0 || pwd == 0xFFFFFFFF)
        return SLIB_PWD;
    d->slib = 1, d->pwd = pwd, d->s0 = s0, d->sd = sd < 2047 ? sd : 0xFFFF, d->s1 = s1;
    return OK;
}

/* The right password erases the SLIB sectors and disables it; a wrong one uses up a try. */
uint8_t ATBL_DisableSlib(void *h, uint32_t pwd)
{
    DEV(h);
    if (!d->slib)
        return OK;
    if (pwd != d->pwd) {
        if (d->left)
            d->left--;
        return SLIB_DIS_PWD;
    }
    memset(d->flash + d->s0 * d->sec, 0xFF, (d->s1 - d->s0 + 1) * d->sec);
    d->slib = 0;
    return OK;
}

/* Status bit 3: enabled. Sectors: start | data << 11 | end << 22. Tries left in bits 16-24. */
uint8_t ATBL_GetSlibStatus(void *h, uint32_t *status, uint32_t *sectors, uint32_t *pwdstatus)
{
    DEV(h);
    if (d->ex)
        return CMD_NOT_ALLOWED;
    *status = d->slib ? 8 : 0;
    *sectors = d->slib ? d->s0 | (uint32_t)(d->sd & 2047) << 11 | (uint32_t)d->s1 << 22 : 0;
    *pwdstatus = (uint32_t)d->left << 16;
    return OK;
}

/* The AT32F435 form: start | end << 16, and the data sector (0xFFFF for none). */
uint8_t ATBL_GetSlibStatus_Ex(void *h, uint32_t *status, uint32_t *sectors1, uint32_t *sectors2, uint32_t *pwdstatus)
{
    DEV(h);
    if (!d->ex)
        return CMD_NOT_ALLOWED;
    *status = d->slib ? 8 : 0;
    *sectors1 = d->slib ? d->s0 | (uint32_t)d->s1 << 16 : 0;
    *sectors2 = d->slib ? d->sd : 0;
    *pwdstatus = (uint32_t)d->left << 16;
    return OK;
}
