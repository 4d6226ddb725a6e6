/* Stand-in for the capture device's API.dll: no video, but it keeps its open instances,
   answers each call as the device's callers expect, and prints one line a call. */
#include <stdarg.h>
#include <stdio.h>

#define MAX_INSTANCES 16

static int opened[MAX_INSTANCES], placed[MAX_INSTANCES];

static int is_open(int id)
{
    return id >= 0 && id < MAX_INSTANCES && opened[id];
}

static int report(int result, const char *call, ...)
{
    va_list args;
    va_start(args, call);
    printf("API ");
    vprintf(call, args);
    printf(" = %d\n", result);
    fflush(stdout);
    va_end(args);
    return result;
}

/* input source 2 (composite) or 3 (S-Video), standard 1 (NTSC) or 16 (PAL) */
int InitalizeDeviceAndSource(int status, int inputSrc, int videoStandard)
{
    int id = -1;
    if ((inputSrc == 2 || inputSrc == 3) && (videoStandard == 1 || videoStandard == 16))
        for (id = 0; id < MAX_INSTANCES && opened[id]; id++)
            ;
    if (id == MAX_INSTANCES)
        id = -1;
    if (id >= 0)
        opened[id] = 1, placed[id] = 0;
    return report(id, "InitalizeDeviceAndSource(%d, %d, %d)", status, inputSrc, videoStandard);
}

int UninitalizeDevice(int id)
{
    int result = is_open(id) ? 0 : -1;
    if (result == 0)
        opened[id] = 0;
    return report(result, "UninitalizeDevice(%d)", id);
}

int SetVolumeValue(int id, int volume)
{
    return report(is_open(id) ? 0 : -1, "SetVolumeValue(%d, %d)", id, volume);
}

int SetDisplayPosition(int id, void *hWnd, int x, int y, int width, int height)
{
    int result = is_open(id) ? 0 : -1;
    if (result == 0)
        placed[id] = 1;
    return report(result, "SetDisplayPosition(%d, %p, %d, %d, %d, %d)", id, hWnd, x, y, width, height);
}

int StartPlay(int id)
{
    return report(is_open(id) && placed[id] ? 0 : -1, "StartPlay(%d)", id);
}
