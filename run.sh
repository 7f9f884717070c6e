#!/usr/bin/env bash
# Start: builds, starts the platform stand-in on the loopback port named in the host's settings,
# runs the host stand-in on this terminal's standard input, and stops the server when the host ends.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
settings=${1:-stubs/Host/settings.txt}
dotnet build BackEnd.sln -v q -nologo >&2
port=$(sed -n 's#^TranssmartV2WebserviceUrl=http://127\.0\.0\.1:\([0-9]*\).*#\1#p' "$settings")
mono stubs/TranssmartServer/bin/Debug/net48/TranssmartServer.exe "${port:-8099}" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
mono stubs/Host/bin/Debug/net48/Host.exe "$settings"
