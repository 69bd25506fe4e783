/* Stand-in for the evaluation kit behind the USB adapter: its I2C bus with one chip at 7-bit
 * address 0x4B, whose registers keep the bytes last written to them, in the order they stood on
 * the bus (low byte first, a block's count byte before its data). An address with no chip does
 * not acknowledge. Shared by the two driver stand-ins; each kit has a chip of its own.
 * Settings: MITAZO_KIT names the kit plugged in: silabs (the default), cypress or none. */
#include <stdlib.h>
#include <string.h>

#define CHIP_ADDR 0x4B
#define REG_SIZE 34

static unsigned char chip_regs[256][REG_SIZE];

static int kit_plugged(const char *name)
{
    const char *kit = getenv("MITAZO_KIT");
    return strcmp(kit ? kit : "silabs", name) == 0;
}

static int chip_acks(unsigned addr)
{
    return addr == CHIP_ADDR;
}

static int chip_write(unsigned addr, unsigned char reg, const unsigned char *data, int n)
{
    if (!chip_acks(addr))
        return 0;
    memcpy(chip_regs[reg], data, n < REG_SIZE ? n : REG_SIZE);
    return 1;
}

static int chip_read(unsigned addr, unsigned char reg, unsigned char *data, int n)
{
    if (!chip_acks(addr))
        return 0;
    memcpy(data, chip_regs[reg], n < REG_SIZE ? n : REG_SIZE);
    return 1;
}

/* SMBus PEC: CRC-8 with x^8+x^2+x+1, initial 0, over the bytes as they stand on the bus. */
static unsigned char chip_pec(const unsigned char *bytes, int n)
{
    unsigned crc = 0;
    for (int i = 0; i < n; i++) {
        crc ^= bytes[i];
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 0x80) ? ((crc << 1) ^ 0x07) & 0xFF : (crc << 1) & 0xFF;
    }
    return (unsigned char)crc;
}

/* PEC of a read: the address with the write bit, the register, the address with the read bit,
 * then the data the chip sent. */
static unsigned char chip_read_pec(unsigned addr, unsigned char reg, const unsigned char *data, int n)
{
    unsigned char bus[3 + REG_SIZE] = { (unsigned char)(addr << 1), reg, (unsigned char)((addr << 1) | 1) };
    memcpy(bus + 3, data, n);
    return chip_pec(bus, n + 3);
}
