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
for t in tests/*/bin/Debug/net48/*.Tests.dll; do
  run "$runner" "$t" -noshadow -parallel none || failed=$((failed + 1))
done
echo "test assemblies failed: $failed"
[ "$failed" -eq 0 ]
