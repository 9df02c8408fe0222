#!/bin/bash
# Starts one program or library example under Mono, with Xvfb when no display is set:
#   ./start.sh CASService | GalraRex | GarlaRo | CASScriptExec | VeltaDorExample | NFCExample | WANExample
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
name=$1
shift || true
[ -f "bin/$name.exe" ] || { echo "usage: $0 CASService|GalraRex|GarlaRo|CASScriptExec|VeltaDorExample|NFCExample|WANExample (build first: bash tests/run.sh)"; exit 2; }
if [ -n "$DISPLAY" ]; then
    exec mono "bin/$name.exe" "$@"
fi
exec xvfb-run -a mono "bin/$name.exe" "$@"
