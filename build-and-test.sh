#!/usr/bin/env bash
# Builds every project of the solution and runs the tests under Mono, on a clean checkout.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! ldconfig -p | grep -q libgdiplus; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb libgdiplus >/dev/null
fi
export MONO_IOMAP=all
dotnet build BIG.sln -nologo -v q -clp:ErrorsOnly
xvfb-run -a dotnet test tests/Tests.csproj --no-build -nologo
