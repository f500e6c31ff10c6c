#!/usr/bin/env bash
# Builds the solution and runs every test assembly under Mono (forms under Xvfb).
# Prints "N passed, N failed" from the runner's totals; exits non-zero on a failed build or test.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# The Firebird tests reach the server at FIREBIRD_HOST with the SYSDBA password that Debian's
# package writes, and keep their databases in FIREBIRD_DB_DIR.
if [ -r /etc/firebird/3.0/SYSDBA.password ]; then set -a; . /etc/firebird/3.0/SYSDBA.password; set +a; fi
export FIREBIRD_HOST=${FIREBIRD_HOST:-127.0.0.1} FIREBIRD_DB_DIR=${FIREBIRD_DB_DIR:-/tmp}
dotnet build EvroLia.slnx -c Release -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
dlls=$(ls tests/*/bin/Release/net48/*Tests.dll)
rc=0
xvfb-run -a mono "$runner" $dlls -noshadow -parallel none -xml tests/results.xml || rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("tests/results.xml").getroot().findall("assembly")
p = sum(int(x.get("passed")) for x in a); f = sum(int(x.get("failed")) + int(x.get("errors", "0")) for x in a)
s = sum(int(x.get("skipped")) for x in a)
print(f"{p} passed, {f} failed, {s} skipped")
PY
exit $rc
