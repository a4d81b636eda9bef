/* Stand-in for the three calls that CPP.screen_capture makes into user32.dll (GetDC, ReleaseDC) and
 * gdi32.dll (BitBlt), which Mono cannot load: each reports success and nothing is copied, so the
 * captured desktop stays blank (under Xvfb the screen is blank anyway). Mapped by <dllmap> in
 * src/App.config. */
#include <stdint.h>

intptr_t GetDC(intptr_t hwnd) { return 1; }

intptr_t ReleaseDC(intptr_t hwnd, intptr_t hdc) { return 1; }

int BitBlt(intptr_t hdc_dst, int x_dst, int y_dst, int width, int height,
	intptr_t hdc_src, int x_src, int y_src, int raster_op) { return 1; }
