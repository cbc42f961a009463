#!/usr/bin/env bash
# The test command: installs what a new machine lacks (Mono), builds everything, starts the S3
# stand-in on 127.0.0.1, runs the tests against it and stops it again, also when a test fails.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! command -v mono >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel
fi

dotnet build Gardanor.slnx

out=$(mktemp)
python3 stubs/s3_server.py >"$out" &
server=$!
trap 'kill $server 2>/dev/null || true; rm -f "$out"' EXIT

for _ in $(seq 1 100); do
    [ -s "$out" ] && break
    kill -0 $server 2>/dev/null || { echo "S3 stand-in did not start" >&2; exit 1; }
    sleep 0.2
done
export AWS_ENDPOINT_URL_S3=$(head -n 1 "$out")
curl -sf -o /dev/null "$AWS_ENDPOINT_URL_S3" || { echo "S3 stand-in does not answer" >&2; exit 1; }

dotnet test tests/Gardanor.Tests --no-build
