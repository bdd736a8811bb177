#!/usr/bin/env bash
# Runs a command with the stand-ins of stubs/ in place: builds the native ones (token
# middleware, kernel32) into .build/native when missing, then sets
#   LD_PRELOAD         the kernel32 stand-in (LoadLibrary, SetSystemTime)
#   LD_LIBRARY_PATH    where Mono finds the token middleware stand-ins (libGarrotia-CAv2.so ...)
#   TOKEN_READERS_DIR  the readers files, one <DLL name>.txt per middleware (default .build/readers)
# Usage: stubs/with-stand-ins.sh COMMAND [ARGS...]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
native=$root/.build/native
[ -f "$native/libkernel32stub.so" ] || "$root/stubs/build-native.sh" "$native"
export TOKEN_READERS_DIR=${TOKEN_READERS_DIR:-$root/.build/readers}
mkdir -p "$TOKEN_READERS_DIR"
export LD_LIBRARY_PATH=$native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}
export LD_PRELOAD=$native/libkernel32stub.so
exec "$@"
