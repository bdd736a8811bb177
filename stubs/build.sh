#!/usr/bin/env bash
# Builds the stand-ins that are not committed into $1 (default .build):
#   native/    the kernel32 stand-in, and the token middleware stand-in under every DLL name
#              that PKCS11Lib_v2..v6 bind (lib<name>.so)
#   zoneinfo/  the system's zones plus "SE Asia Standard Time" (for TZDIR)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here/../.build}
mkdir -p "$out/native" "$out/zoneinfo"
gcc -shared -fPIC -O2 -o "$out/native/libkernel32stub.so" "$here/kernel32/kernel32.c" -ldl
for name in Garrotia-CAv2 Garrotia-CAv3 Garrotia-CAv4 Vina-CAv5 Vina-CAv6; do
  gcc -shared -fPIC -O2 -DLIBNAME="\"$name.dll\"" -o "$out/native/lib$name.so" "$here/token/pkcs11.c"
done
for zone in /usr/share/zoneinfo/*; do ln -sfn "$zone" "$out/zoneinfo/"; done
zic -d "$out/zoneinfo" "$here/zoneinfo/se-asia.zi" 2>/dev/null
