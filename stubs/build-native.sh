#!/usr/bin/env bash
# Builds the native stand-ins into $1 (default .build/native): the kernel32 stand-in and
# the token middleware stand-in under every DLL name that PKCS11Lib_v2..v6 bind.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here/../.build/native}
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libkernel32stub.so" "$here/kernel32/kernel32.c" -ldl
for name in Garrotia-CAv2 Garrotia-CAv3 Garrotia-CAv4 Vina-CAv5 Vina-CAv6; do
  gcc -shared -fPIC -O2 -DLIBNAME="\"$name.dll\"" -o "$out/lib$name.so" "$here/token/pkcs11.c"
done
