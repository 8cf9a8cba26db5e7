/* Stand-in for the Windows shell's StrCmpLogicalW (shlwapi.dll), built as libshlwapi.so for Mono.
 * It compares two UTF-16 strings: runs of digits by their numeric value, other characters without
 * regard to case. It returns negative, zero or positive. */
#include <stdint.h>

static int is_digit(uint16_t c) { return c >= '0' && c <= '9'; }
static uint16_t fold(uint16_t c) { return c >= 'A' && c <= 'Z' ? c + 32 : c; }

int StrCmpLogicalW(const uint16_t *x, const uint16_t *y)
{
    while (*x && *y) {
        if (is_digit(*x) && is_digit(*y)) {
            const uint16_t *a = x, *b = y;
            int lengthX, lengthY;
            while (*a == '0') a++;
            while (*b == '0') b++;
            for (x = a; is_digit(*x); x++) ;
            for (y = b; is_digit(*y); y++) ;
            lengthX = x - a;
            lengthY = y - b;
            if (lengthX != lengthY)
                return lengthX - lengthY;
            for (; a < x; a++, b++)
                if (*a != *b)
                    return *a - *b;
            continue;
        }
        if (fold(*x) != fold(*y))
            return fold(*x) - fold(*y);
        x++;
        y++;
    }
    return *x - *y;
}
