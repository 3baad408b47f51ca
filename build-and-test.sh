#!/usr/bin/env bash
# Builds every part in Tools.sln, then runs all xunit test assemblies under Mono (Windows Forms tests under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Tools.sln -nologo -clp:ErrorsOnly
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
tests=$(ls tests/*/bin/Debug/net48/*.Tests.dll)
if [ -z "${DISPLAY:-}" ]; then
  xvfb-run -a mono "$runner" $tests -noshadow -parallel none
else
  mono "$runner" $tests -noshadow -parallel none
fi
