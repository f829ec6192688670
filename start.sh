#!/usr/bin/env bash
# Starts the fleet server stand-in (stubs/FleetServer, in the background, with its seed data) and the phone stand-in
# (stubs/Phone) with the app in front; commands go to the phone on stdin ("help" lists them). The server stops with
# the phone. Settings: FLEET_SERVICE_URL (default http://127.0.0.1:5080), PHONE_HOME (the phone's data folder,
# default ~/.valvolor-phone); arguments go to the phone (e.g. --home DIR).
set -euo pipefail
cd "$(dirname "$0")"
export FLEET_SERVICE_URL="${FLEET_SERVICE_URL:-http://127.0.0.1:5080}"
export PHONE_HOME="${PHONE_HOME:-$HOME/.valvolor-phone}"
mkdir -p "$PHONE_HOME"
for project in stubs/FleetServer stubs/Phone; do
    dotnet build "$project" -nologo -v q >"$PHONE_HOME/build.log" 2>&1 || { cat "$PHONE_HOME/build.log" >&2; exit 1; }
done
if ! curl -sf "$FLEET_SERVICE_URL/" >/dev/null; then
    dotnet stubs/FleetServer/bin/Debug/net10.0/FleetServer.dll --urls "$FLEET_SERVICE_URL" >"$PHONE_HOME/fleetserver.log" 2>&1 &
    server=$!
    trap 'kill "$server" 2>/dev/null || true' EXIT
    for _ in $(seq 100); do curl -sf "$FLEET_SERVICE_URL/" >/dev/null && break; sleep 0.2; done
fi
dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll "$@"
