/*
 * Stand-in for Windows' user32.dll FlashWindow, which WindowFlasher.FlashIt calls to flash the main
 * window when a conversion has ended. Built by the README's start command
 * (gcc -shared -fPIC -o stubs/libuser32.so stubs/user32.c); with stubs/ on LD_LIBRARY_PATH Mono loads
 * libuser32.so for [DllImport("user32.dll")]. It reports the call on stderr and returns true.
 */
#include <stdio.h>

int FlashWindow(void *windowHandle, int invert)
{
    fprintf(stderr, "user32 stand-in: FlashWindow(%p, %d)\n", windowHandle, invert);
    return 1;
}
