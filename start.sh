#!/usr/bin/env bash
# Builds everything, starts the stand-in server on 127.0.0.1:5005, points the app at it and runs the
# host (the phone platform's stand-in) in this terminal; the server stops when the host ends.
set -e
cd "$(dirname "$0")"
dotnet build BrimeVel.sln -v q -nologo
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls http://127.0.0.1:5005 &
servidor=$!
trap 'kill $servidor 2>/dev/null' EXIT
until curl -s -o /dev/null -X POST -H 'Content-Type: application/json' http://127.0.0.1:5005/versao.php -d '{}'; do sleep 0.3; done
export BRIMEVEL_SERVIDOR=http://127.0.0.1:5005/
export BRIMEVEL_CHAT=ws://127.0.0.1:5005/
export BRIMEVEL_FACEBOOK=http://127.0.0.1:5005/facebook/
export BRIMEVEL_GRAPH=http://127.0.0.1:5005/graph/
dotnet stubs/Host/bin/Debug/net10.0/Host.dll
