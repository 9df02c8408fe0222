#!/bin/bash
# Installs what is missing, builds every part and runs the tests under Mono and Xvfb.
# Ends with one line: "N passed, N failed".
set -e -o pipefail
cd "$(dirname "$0")/.."
missing=""
for p in mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth fonts-ipafont-gothic imagemagick; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
dotnet build Security.slnx -m:1 -nologo -clp:ErrorsOnly
export MONO_IOMAP=all
log=$(mktemp)
set +e
xvfb-run -a mono "$(cat bin/xunit-runner.path)" bin/Tests.dll -noshadow 2>&1 | tee "$log"
set -e
line=$(grep -E 'Total: [0-9]+' "$log" | tail -1)
[ -n "$line" ] || { echo "the test runner gave no summary"; exit 1; }
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - errors - failed - skipped)) passed, $((failed + errors)) failed"
[ "$((failed + errors))" -eq 0 ]
