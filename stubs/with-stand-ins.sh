#!/usr/bin/env bash
# Runs a command with the stand-ins of stubs/ in place: builds what is not committed into
# .build when missing (stubs/build.sh), then sets
#   LD_PRELOAD         the kernel32 stand-in (LoadLibrary, SetSystemTime)
#   LD_LIBRARY_PATH    where Mono finds the token middleware stand-ins (libGarrotia-CAv2.so ...)
#   TOKEN_READERS_DIR  the readers files, one <DLL name>.txt per middleware (default .build/readers)
#   SYSTEMTIME_FILE    where SetSystemTime writes (default .build/systemtime.txt)
#   TZUTIL_FILE        where tzutil.exe writes (default .build/tzutil.txt); PATH finds tzutil.exe
#   TZDIR, TZ          the zone folder with "SE Asia Standard Time", and that zone as the local one
# Usage: stubs/with-stand-ins.sh COMMAND [ARGS...]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
build=$root/.build
[ -f "$build/native/libkernel32stub.so" ] && [ -f "$build/zoneinfo/SE Asia Standard Time" ] || "$root/stubs/build.sh" "$build"
export TOKEN_READERS_DIR=${TOKEN_READERS_DIR:-$build/readers}
mkdir -p "$TOKEN_READERS_DIR"
export SYSTEMTIME_FILE=${SYSTEMTIME_FILE:-$build/systemtime.txt}
export TZUTIL_FILE=${TZUTIL_FILE:-$build/tzutil.txt}
export PATH=$root/stubs/tzutil:$PATH
export TZDIR=$build/zoneinfo
export TZ="SE Asia Standard Time"
export LD_LIBRARY_PATH=$build/native${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}
export LD_PRELOAD=$build/native/libkernel32stub.so
exec "$@"
