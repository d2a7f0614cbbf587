#!/usr/bin/env bash
# Builds the Windows stand-in (win32.c) into the libraries Mono loads for user32, gdi32, kernel32
# and winmm. Put stubs/win32/lib on LD_LIBRARY_PATH; SideTranslate.exe.config maps gdi32 there.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/lib"
gcc -shared -fPIC -O2 -Wall -o "$here/lib/libuser32.so" "$here/win32.c" -lX11 -lXi -lXtst -lpthread
for name in gdi32 kernel32 winmm; do
    cp "$here/lib/libuser32.so" "$here/lib/lib$name.so"
done
