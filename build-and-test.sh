#!/usr/bin/env bash
# Builds every part in Tools.sln, then runs all xunit test assemblies under Mono (Windows Forms tests under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Tools.sln -nologo -clp:ErrorsOnly
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# Each test assembly runs in its own Mono process, so that one assembly's Windows Forms state can't reach another.
run() { if [ -z "${DISPLAY:-}" ]; then xvfb-run -a mono "$@"; else mono "$@"; fi; }
failed=0
log=$(mktemp)
for t in tests/*/bin/Debug/net48/*.Tests.dll; do
  run "$runner" "$t" -noshadow -parallel none | tee -a "$log" || failed=$((failed + 1))
done
# One closing line over all assemblies: N passed, N failed.
sed -n 's/.*Total: *\([0-9]*\), Errors: *\([0-9]*\), Failed: *\([0-9]*\).*/\1 \2 \3/p' "$log" |
  awk -v bad="$failed" '{ t += $1; f += $2 + $3 } END { if (bad > 0 && f == 0) f = bad; print t - f " passed, " f " failed" }'
rm -f "$log"
[ "$failed" -eq 0 ]
