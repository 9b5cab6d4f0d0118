#!/usr/bin/env bash
# Builds everything, starts the game web server's stand-in, and runs the tests with the game's
# requests pointed at it through http_proxy (set for the test process only, not for restores).
set -euo pipefail
cd "$(dirname "$0")"
port=${SERVER_PORT:-5080}
dotnet build tests/Tests.csproj -nologo -v q
source stubs/Server/start.sh
out="${TMPDIR:-/tmp}/game-tests.log"
status=0
http_proxy=http://127.0.0.1:$port no_proxy= NO_PROXY= dotnet test tests/Tests.csproj --no-build 2>&1 | tee "$out" || status=$?
grep -oE 'Failed: +[0-9]+, Passed: +[0-9]+' "$out" | tail -1 | sed -E 's/Failed: +([0-9]+), Passed: +([0-9]+)/\2 passed, \1 failed/'
exit $status
