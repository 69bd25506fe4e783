/* Stand-in for the Cypress adapter's driver, I2Comm.dll, and the kit behind it (chip.h): only
 * the exports that Cypress.cs calls. Built as I2Comm.dll.so by stubs.targets; on Windows the
 * real driver is used. A C# bool is a 4-byte int here. */
#include "chip.h"

static int opened;

static int cy_write(unsigned addr, unsigned char reg, const unsigned char *data, int n)
{
    return opened && chip_write(addr, reg, data, n);
}

static int cy_read(unsigned addr, unsigned char reg, unsigned char *data, int n)
{
    return opened && chip_read(addr, reg, data, n);
}

/* The driver reads each length band through its own entry point; a count outside the band is
 * refused. */
static int band_read(unsigned low, unsigned high, unsigned count, unsigned addr, unsigned char reg, unsigned char *t)
{
    return count >= low && count <= high && cy_read(addr, reg, t, count);
}

int IsDeviceOpened(void) { return opened; }

int OpenDevice(void)
{
    opened = kit_plugged("cypress");
    return opened;
}

void CloseDevice(void) { opened = 0; }

unsigned char ReadRegistersByte(unsigned addr, unsigned char reg)
{
    unsigned char b[1] = { 0 };
    cy_read(addr, reg, b, 1);
    return b[0];
}

unsigned short ReadRegistersWord(unsigned addr, unsigned char reg)
{
    unsigned char b[2] = { 0 };
    cy_read(addr, reg, b, 2);
    return (unsigned short)(b[0] | (b[1] << 8));
}

/* Called as (addr, 0xB7, 0x21), the bus status: bit 0 is set when the address acknowledged. */
unsigned short ReadRegistersWordExt(unsigned addr, unsigned char require_code, unsigned char reg)
{
    return (unsigned short)(opened && chip_acks(addr));
}

int SendCommand(unsigned addr, unsigned char cmd)
{
    return opened && chip_acks(addr);
}

int WriteByte(unsigned addr, unsigned char reg, unsigned char data)
{
    return cy_write(addr, reg, &data, 1);
}

int WriteWord(unsigned addr, unsigned char reg, unsigned short data)
{
    unsigned char b[2] = { (unsigned char)data, (unsigned char)(data >> 8) };
    return cy_write(addr, reg, b, 2);
}

/* Sends the low bytes of the first count slots. */
int WriteCommand_5023(unsigned count, unsigned addr, unsigned char reg,
                      unsigned short d1, unsigned short d2, unsigned short d3)
{
    unsigned char b[3] = { d1, d2, d3 };
    return count <= 3 && cy_write(addr, reg, b, count);
}

int Read_Command_PEC(unsigned count, unsigned addr, unsigned char reg, unsigned char *bufout, int pec_en)
{
    if (count >= REG_SIZE || !cy_read(addr, reg, bufout, count))
        return 0;
    if (pec_en)
        bufout[count] = chip_read_pec(addr, reg, bufout, count);
    return 1;
}

int ReadCommand_1_3_Byte_5023(unsigned count, unsigned addr, unsigned char reg, unsigned char *t)
{
    return band_read(1, 3, count, addr, reg, t);
}

int ReadCommand_4_6_Byte_5023(unsigned count, unsigned addr, unsigned char reg, unsigned char *t)
{
    return band_read(4, 6, count, addr, reg, t);
}

int ReadCommand_7_9_Byte_5023(unsigned count, unsigned addr, unsigned char reg, unsigned char *t)
{
    return band_read(7, 9, count, addr, reg, t);
}

int ReadCommand_10_11_Byte_5023(unsigned count, unsigned addr, unsigned char reg, unsigned char *t)
{
    return band_read(10, 11, count, addr, reg, t);
}

/* Sends the low bytes of the first count slots. */
int WriteCommand_Max_11BYTES(unsigned count, unsigned addr, unsigned reg,
                             unsigned short d1, unsigned short d2, unsigned short d3, unsigned short d4,
                             unsigned short d5, unsigned short d6, unsigned short d7, unsigned short d8,
                             unsigned short d9, unsigned short d10, unsigned short d11)
{
    unsigned char b[11] = { d1, d2, d3, d4, d5, d6, d7, d8, d9, d10, d11 };
    return count <= 11 && cy_write(addr, (unsigned char)reg, b, count);
}
