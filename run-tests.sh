#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build StructReport.slnx
packages="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')"
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
status=0
xvfb-run -a mono "$runner" tests/StructReport.Tests/bin/Debug/net48/StructReport.Tests.dll | tee /tmp/structreport-tests.log || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/structreport-tests.log |
    awk '{ print "tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed, " $4 " skipped" }'
exit $status
