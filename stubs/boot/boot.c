/*
 * Stand-in for the device's boot.dll (FlashDisk\VALBERA\boot.dll), the WinCE library that keeps
 * the A/B boot slots of the application. It is not the device's code: it exports only the entry
 * points that the side programs call (App.DDLibraryUpdater and App.Updater, class BootDll) and
 * keeps the slot state in the boot.data file they name.
 *
 * boot.data here is one text line, the index of the active slot (0 or 1); a missing file means
 * slot 0. The two slots are the folders boot_a and boot_b beside each other; the backup slot is
 * the one that is not active.
 */
#include <stdio.h>
#include <string.h>

static const char *slot_names[] = { "boot_a", "boot_b" };
#define SLOT_COUNT 2

static char data_file[1024] = "";
static unsigned int current_slot = 0;

/* Turns the Windows path of the callers into this machine's form. */
static void to_local_path(const char *in, char *out, size_t size)
{
    size_t i;
    for (i = 0; in[i] != '\0' && i + 1 < size; i++)
        out[i] = in[i] == '\\' ? '/' : in[i];
    out[i] = '\0';
}

/* Reads the active slot from the file; returns 0 when it was read, -1 otherwise. */
int LoadBootData(const char *bootFile)
{
    FILE *f;
    unsigned int slot;
    to_local_path(bootFile, data_file, sizeof data_file);
    current_slot = 0;
    f = fopen(data_file, "r");
    if (f == NULL)
        return -1;
    if (fscanf(f, "%u", &slot) == 1 && slot < SLOT_COUNT)
        current_slot = slot;
    fclose(f);
    return 0;
}

unsigned int GetCurrentSlot(void)
{
    return current_slot;
}

unsigned int GetBackupSlot(void)
{
    return (current_slot + 1) % SLOT_COUNT;
}

/* Writes the slot's folder name into slotName (at most slotNameLength bytes with the end). */
int GetSlotName(unsigned int slot, char *slotName, int slotNameLength)
{
    if (slot >= SLOT_COUNT || slotName == NULL || slotNameLength <= 0)
        return -1;
    strncpy(slotName, slot_names[slot], (size_t)slotNameLength - 1);
    slotName[slotNameLength - 1] = '\0';
    return 0;
}

/* Makes the slot the active one and stores it in boot.data; 0 on success. */
int SetActiveBootSlot(unsigned int slot)
{
    FILE *f;
    if (slot >= SLOT_COUNT || data_file[0] == '\0')
        return -1;
    f = fopen(data_file, "w");
    if (f == NULL)
        return -1;
    fprintf(f, "%u\n", slot);
    fclose(f);
    current_slot = slot;
    return 0;
}
