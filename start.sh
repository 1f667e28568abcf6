#!/usr/bin/env bash
# Starts the stand-in backend on http://localhost:5100 and the shop client on http://localhost:5000.
set -e
cd "$(dirname "$0")"
dotnet build NorreVik.slnx
dotnet run --no-build --project stubs/NorsaTix.API &
backend=$!
trap 'kill $backend' EXIT
dotnet run --no-build --project src
