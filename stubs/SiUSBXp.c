/* Stand-in for the Silicon Labs USBXpress driver, SiUSBXp.dll, and the kit behind it (chip.h):
 * only the exports that Siliconlab.cs calls. Built as SiUSBXp.dll.so by stubs.targets; on
 * Windows the real driver is used. The kit takes the frames that Siliconlab.cs builds and
 * answers a frame that reads on the next SI_Read, its command byte first.
 * Settings: MITAZO_SI_SERIAL, the serial string the kit reports (default abcd). */
#include <stdio.h>
#include "chip.h"

#define SI_SUCCESS 0x00
#define SI_DEVICE_NOT_FOUND 0xFF
#define SI_INVALID_HANDLE 0x01
#define SI_READ_TIMED_OUT 0x0D
#define KIT_HANDLE 1
#define KIT_VERSION 2
#define MCU_VERSION 105
#define FLASH_SIZE 128

static int opened;
static unsigned char reply[FLASH_SIZE];
static int reply_length;
static unsigned char flash[FLASH_SIZE];

static void answer(const unsigned char *bytes, int n)
{
    memcpy(reply, bytes, n);
    reply_length = n;
}

static void kit_frame(const unsigned char *f, int n)
{
    unsigned char r[3 + REG_SIZE] = { f[0] };
    unsigned char bus[3 + REG_SIZE];
    int count;
    switch (f[0]) {
    case 0xA1: /* A1 addr reg count d1 d2 d3: write 0 to 3 bytes */
        chip_write(f[1], f[2], f + 4, f[3] < 3 ? f[3] : 3);
        return;
    case 0xA2: /* A2 addr reg count: read 1 to 3 bytes */
        if (chip_read(f[1], f[2], r + 1, f[3]))
            answer(r, 6);
        return;
    case 0xA3: /* A3 addr reg count pec data... [PEC]: block write; a wrong PEC drops the frame */
        count = f[3];
        if (count > REG_SIZE - 2)
            return;
        bus[0] = (unsigned char)(f[1] << 1);
        bus[1] = f[2];
        bus[2] = f[3];
        memcpy(bus + 3, f + 5, count);
        if (f[4] && chip_pec(bus, count + 3) != f[5 + count])
            return;
        chip_write(f[1], f[2], bus + 2, count + 1);
        return;
    case 0xA4: /* A4 addr reg 0 pec: block read, count byte first, PEC appended when asked */
        if (!chip_read(f[1], f[2], r + 1, REG_SIZE))
            return;
        count = r[1] < REG_SIZE ? r[1] : REG_SIZE - 1;
        if (f[4])
            r[count + 2] = chip_read_pec(f[1], f[2], r + 1, count + 1);
        answer(r, count + 2 + (f[4] != 0));
        return;
    case 0xA5: /* A5 addr reg: does the address acknowledge */
        r[1] = (unsigned char)chip_acks(f[1]);
        answer(r, 6);
        return;
    case 0xA6: /* A6 clock: the stand-in's bus has no speed to set */
        return;
    case 0xA7:
        r[1] = KIT_VERSION;
        answer(r, 6);
        return;
    case 0xE4:
        r[1] = MCU_VERSION;
        r[2] = KIT_VERSION;
        answer(r, 6);
        return;
    case 0xE3: /* the flash buffer, as the last raw frame filled it */
        answer(flash, FLASH_SIZE);
        return;
    default:
        if (n == 5) { /* the handshake that copies the flash buffer to EEPROM: echo, status 0 */
            r[1] = SI_SUCCESS;
            answer(r, 5);
        } else { /* a raw frame fills the flash buffer */
            memset(flash, 0, FLASH_SIZE);
            memcpy(flash, f, n < FLASH_SIZE ? n : FLASH_SIZE);
        }
    }
}

int SI_GetNumDevices(int *num_devices)
{
    *num_devices = kit_plugged("silabs");
    return SI_SUCCESS;
}

int SI_GetProductString(int device, char *text, int flags)
{
    const char *serial = getenv("MITAZO_SI_SERIAL");
    if (device != 0 || flags != 0 || !kit_plugged("silabs"))
        return SI_DEVICE_NOT_FOUND;
    snprintf(text, 256, "%s", serial ? serial : "abcd");
    return SI_SUCCESS;
}

int SI_Open(int device, unsigned *handle)
{
    if (device != 0 || !kit_plugged("silabs"))
        return SI_DEVICE_NOT_FOUND;
    opened = 1;
    reply_length = 0;
    *handle = KIT_HANDLE;
    return SI_SUCCESS;
}

int SI_Close(unsigned handle)
{
    if (!opened || handle != KIT_HANDLE)
        return SI_INVALID_HANDLE;
    opened = 0;
    return SI_SUCCESS;
}

/* Every answer is ready at once, so no timeout ever runs out. */
int SI_SetTimeouts(int read_timeout, int write_timeout) { return SI_SUCCESS; }

int SI_Write(unsigned handle, unsigned char *buffer, int n, int *written, int overlapped)
{
    if (!opened || handle != KIT_HANDLE)
        return SI_INVALID_HANDLE;
    kit_frame(buffer, n);
    *written = n;
    return SI_SUCCESS;
}

int SI_Read(unsigned handle, unsigned char *buffer, int n, int *read, int overlapped)
{
    if (!opened || handle != KIT_HANDLE)
        return SI_INVALID_HANDLE;
    *read = n < reply_length ? n : reply_length;
    memcpy(buffer, reply, *read);
    if (reply_length == 0)
        return SI_READ_TIMED_OUT;
    reply_length = 0;
    return SI_SUCCESS;
}
