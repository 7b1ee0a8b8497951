#!/usr/bin/env bash
# Builds the ECW SDK stand-in (ecw.c) into build/native/libNCSEcw.so at the repository root,
# the name Mono resolves for EcwSdkNet's DllImport("NCSEcw"). An output folder may be given as $1.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:-$here/../../build/native}"
mkdir -p "$out"
gcc -std=gnu11 -shared -fPIC -O2 -Wall -fvisibility=hidden -o "$out/libNCSEcw.so" "$here/ecw.c"
