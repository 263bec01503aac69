#!/usr/bin/env bash
# Builds every project of the solution and runs the tests under Mono, on a clean checkout.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! ldconfig -p | grep -q libgdiplus; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb libgdiplus >/dev/null
fi
export MONO_IOMAP=all
# No sound card here: the alarm sound plays into ALSA's null device (stubs/alsa).
export ALSA_CONFIG_PATH=/usr/share/alsa/alsa.conf:$PWD/stubs/alsa/asound.conf
dotnet build BIG.sln -nologo -v q -clp:ErrorsOnly
# The tests reach the database through the SQL Server stand-in, loaded with database/.
python3 stubs/sqlserver/tds_server.py --port 14330 --schema database/ 2>/tmp/big-sqlserver.log &
sqlserver=$!
trap 'kill $sqlserver 2>/dev/null || true' EXIT
for _ in $(seq 50); do grep -q listening /tmp/big-sqlserver.log && break; sleep 0.2; done
# When xunit unloads the tests' AppDomain, Mono aborts the threads still in it. Under the default
# (preemptive) suspend, a thread caught running managed code is sent into the abort by a signal; on
# arm64, Mono 6.8 gives that call no return address (amd64 does), and the thread's exit then crashes
# in libgcc's unwinder (the test host's SIGSEGV after the last test). Cooperative suspend takes the
# abort at a safepoint instead.
if [ "$(uname -m)" = aarch64 ]; then export MONO_THREADS_SUSPEND=coop; fi
xvfb-run -a dotnet test tests/Tests.csproj --no-build -nologo
