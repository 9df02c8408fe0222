#!/bin/bash
# Starts one program or library example under Mono, with Xvfb when no display is set:
#   ./start.sh CASService | GalraRex | GarlaRo | CASScriptExec | VeltaDorExample | NFCExample | WANExample
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
name=$1
shift || true
[ -f "bin/$name.exe" ] || { echo "usage: $0 CASService|GalraRex|GarlaRo|CASScriptExec|VeltaDorExample|NFCExample|WANExample (build first: bash tests/run.sh)"; exit 2; }
if [ "$name" = GalraRex ]; then
    # The account file and the NFC settings ship in 003_GalraRex/data; they go where the
    # program's constants point, when missing there.
    constant() {
        csharp -e "print(System.Reflection.Assembly.LoadFrom(\"bin/GalraRex.exe\").GetType(\"$1\").GetField(\"$2\").GetValue(null))" | tr '\\' /
    }
    for c in ObvaZa.AccountAccessClass:ACCOUNT_DATAFILE ElraTo.ClientIniAccessClass:NFCCONFIG_ROWINI; do
        path=$(constant "${c%%:*}" "${c##*:}")
        if [ ! -e "$path" ]; then
            mkdir -p "$(dirname "$path")"
            cp "003_GalraRex/data/$(basename "$path")" "$path"
        fi
    done
fi
if [ -n "$DISPLAY" ]; then
    exec mono "bin/$name.exe" "$@"
fi
exec xvfb-run -a mono "bin/$name.exe" "$@"
