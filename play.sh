#!/usr/bin/env bash
# Starts the game web server's stand-in, then the game (the example) reading commands from standard input.
set -euo pipefail
cd "$(dirname "$0")"
port=${SERVER_PORT:-5080}
dotnet build example/Example.csproj -nologo -v q > /dev/null
source stubs/Server/start.sh
http_proxy=http://127.0.0.1:$port no_proxy= NO_PROXY= dotnet example/bin/Debug/net10.0/Example.dll
