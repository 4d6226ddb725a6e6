#!/bin/bash
# Builds the program and the stand-ins in stubs/.
cd "$(dirname "$0")" || exit 2
dotnet build src -nologo -v q &&
gcc -shared -fPIC -o stubs/libAPI.so stubs/API.c &&
# the hook's thread runs in libuser32.so until the process ends: Mono must not unload it before
gcc -shared -fPIC -Wl,-z,nodelete -o stubs/libuser32.so stubs/user32.c -lX11 -lpthread
