/*
 * Stand-in for the device's update.exe, the Windows CE tool that PlatformHelper (SelreFen.OS)
 * starts to write the OS image, back it up, save or clear the registry, switch the USB function
 * and reboot. It is not the device's tool: nothing here can be flashed or rebooted, so it does the
 * plain part of each switch and ends with the exit code the callers read.
 *   /u os,bin,<image>   writes the OS image: 0 when the image file is there, 1 otherwise
 *   /b <file>           backs the OS up into the file: 0
 *   /fu, /cu, /fue      save the registry, clear it, apply the USB function settings: 0
 *   /rc<milliseconds>   reboots after the delay: 0 (the machine is not rebooted)
 * Any other switch gives 2.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char path[4096] = "";
    size_t i;
    int a;
    if (argc < 2)
        return 2;
    if (strcmp(argv[1], "/u") == 0)
    {
        /* The image path follows "os,bin," and may hold spaces, so the rest of the line is joined. */
        for (a = 2; a < argc; a++)
        {
            if (a > 2)
                strncat(path, " ", sizeof path - strlen(path) - 1);
            strncat(path, argv[a], sizeof path - strlen(path) - 1);
        }
        if (strncmp(path, "os,bin,", 7) != 0)
            return 1;
        memmove(path, path + 7, strlen(path + 7) + 1);
        for (i = 0; path[i] != '\0'; i++)
            if (path[i] == '\\')
                path[i] = '/';
        return access(path, R_OK) == 0 ? 0 : 1;
    }
    if (strcmp(argv[1], "/b") == 0 || strcmp(argv[1], "/fu") == 0 || strcmp(argv[1], "/cu") == 0
        || strcmp(argv[1], "/fue") == 0 || strncmp(argv[1], "/rc", 3) == 0)
        return 0;
    return 2;
}
