/*
 * Stand-in for the board vendor's native library TdxAllLibrariesDll.dll (GPIO, GPIO interrupt
 * and PWM of the i.MX7 module), built as libTdxAllLibrariesDll.so. It exports only the functions
 * the program's wrappers in VALBERA.Core.Platform.TdxAllLibraries call, and keeps the board's pin
 * and PWM state in memory: an output reads back the level last driven, an input reads what its
 * pull setting gives (high with a pull-up, low otherwise). No hardware is touched.
 */
#include <stdint.h>
#include <stdlib.h>

typedef struct { int type; uint32_t number; } uIo;

#define PINS 256
#define PWMS 8

static int pin_dir[PINS];      /* 0 input, 1 output */
static int pin_level[PINS];    /* last level driven */
static int pin_pullup[PINS];   /* 1 when configured "pull=up..." */
static uint32_t pwm_duty[PWMS];
static int handles;

static int valid(uIo io) { return io.number < PINS; }

/* Compares a UTF-16 text with an ASCII prefix. */
static int starts_with(const uint16_t *s, const char *prefix)
{
    if (!s) return 0;
    for (; *prefix; prefix++, s++) if (*s != (uint16_t)*prefix) return 0;
    return 1;
}

void *Gpio_Init(const uint16_t *port) { (void)port; return (void *)(intptr_t)(0x100 + ++handles); }
int Gpio_Open(void *h) { return h != 0; }
int Gpio_Close(void *h) { return h != 0; }
int Gpio_Deinit(void *h) { return h != 0; }
int Gpio_ConfigureAsGpio(void *h, uIo io) { return h != 0 && valid(io); }

int Gpio_SetDir(void *h, uIo io, int dir)
{
    if (!h || !valid(io)) return 0;
    pin_dir[io.number] = dir;
    return 1;
}

int Gpio_SetLevel(void *h, uIo io, int level)
{
    if (!h || !valid(io)) return 0;
    pin_level[io.number] = level ? 1 : 0;
    return 1;
}

int Gpio_GetLevel(void *h, uIo io)
{
    if (!h || !valid(io)) return 0;
    return pin_dir[io.number] ? pin_level[io.number] : pin_pullup[io.number];
}

int Gpio_SetConfigString(void *h, uIo io, const uint16_t *name, const uint16_t *value, int storage)
{
    (void)name; (void)storage;
    if (!h || !valid(io)) return 0;
    pin_pullup[io.number] = starts_with(value, "pull=up");
    return 1;
}

void *Int_Init(void) { return (void *)(intptr_t)(0x200 + ++handles); }
int Int_Deinit(void *h) { return h != 0; }

/* A PWM handle is 0x300 plus the channel number of its name ("PWM1" is channel 1). */
void *Imx7Pwm_Init(const uint16_t *port)
{
    int channel = 0;
    if (port) for (; *port; port++) if (*port >= '0' && *port <= '9') channel = *port - '0';
    return (void *)(intptr_t)(0x300 + (channel % PWMS));
}

int Imx7Pwm_Open(void *h) { return h != 0; }

int Pwm_SetConfigInt(void *h, const uint16_t *name, int value, int storage)
{
    (void)name; (void)value; (void)storage;
    return h != 0;
}

int Imx7Pwm_SetPwm(void *h, uint32_t period, uint32_t duty)
{
    intptr_t channel = (intptr_t)h - 0x300;
    (void)period;
    if (channel < 0 || channel >= PWMS) return 0;
    pwm_duty[channel] = duty;
    return 1;
}
