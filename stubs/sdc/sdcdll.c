/*
 * Stand-in for SDCDll.dll, the device's native HART DD engine, which does not exist off the
 * device. Built by the normal build (gcc) into out/libSDCDll.so; VALBERA.exe.config maps
 * SDCDll.dll to it for Mono. It exports only the functions the built program imports:
 *  - PermitLog: the engine's log permission mask (0 turns its logging off).
 * There is no DD engine here, so the engine writes no log of its own.
 */
#include <stdint.h>

static volatile uint32_t permitted_log = 0;

void PermitLog(uint32_t logFlag)
{
    permitted_log = logFlag;
}
