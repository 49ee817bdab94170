#!/usr/bin/env bash
# Builds every project and runs all tests under Mono; ends with "N passed, F failed".
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all LANG=C.UTF-8
dotnet build MyMicroBalance.sln -nologo -v:q
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
log=$(mktemp)
# the settings that one run's tests saved beside the tests would be the next run's start: each run starts without
rm -f tests/bin/Debug/net48/Config.ini
set +e
PATH="$PWD/stubs/bin:$PATH" xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none 2>&1 | tee "$log"
set -e
line=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$log" | tail -1)
[ -n "$line" ] || { echo "0 passed, 1 failed"; exit 1; }
read -r total errors failed skipped <<<"$(echo "$line" | tr -dc '0-9 ' | tr -s ' ')"
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
