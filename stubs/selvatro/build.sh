#!/usr/bin/env bash
# Builds the Selvatro stand-in (selvatro.c) into build/native/libSelvatro.so at the repository root,
# the name Mono resolves for PelleTor's DllImport("Selvatro"). An output folder may be given as $1.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:-$here/../../build/native}"
mkdir -p "$out"
gcc -std=gnu11 -shared -fPIC -O2 -Wall -fvisibility=hidden -o "$out/libSelvatro.so" "$here/selvatro.c" -lm
