#!/bin/sh
# Builds the program and its tests, then runs every test under Xvfb (some tests build controls).
# Extra arguments go to the xunit console runner, e.g. ./test.sh -class QuanoVan.Tests.CoreTests
set -e
cd "$(dirname "$0")"
dotnet build tests/QuanoVan.Tests.csproj -c Release -nologo -v q
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
LOG=$(mktemp)
status=0
xvfb-run -a mono "$RUNNER" tests/bin/Release/net48/QuanoVan.Tests.dll -parallel none "$@" | tee "$LOG" || status=$?
# The closing line in the plain form: N passed, N failed
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$LOG" | tail -1 |
    { read total errors failed skipped && echo "$((total - errors - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; }
rm -f "$LOG"
exit $status
