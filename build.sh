#!/bin/bash
# Builds every assembly into build/; "bash build.sh test" then runs every test in build/run,
# the stand-in Windows machine's working folder (see README.md).
set -e
cd "$(dirname "$0")"
TOP=$(pwd)
OUT=$TOP/build
RUN=$OUT
NUNIT=/usr/lib/cli/nunit.framework-2.6.3/nunit.framework.dll
mkdir -p "$OUT" "$RUN"

# compile TARGET OUTPUT REFERENCES SOURCES...
compile() {
	local target=$1 output=$2 refs=$3
	shift 3
	mcs -sdk:4.8 -nologo -debug -d:TRACE -warn:0 -target:$target -out:"$OUT/$output" $refs "$@"
}

compile library CheckWire.dll "-r:$NUNIT" \
	$(find 001_CheckWire/src -name '*.cs' ! -name CheckWire.cs) stubs/test/Assertion.cs
compile exe CheckWireConsole.exe "-r:$OUT/CheckWire.dll" 001_CheckWire/src/CheckWire.cs
compile exe Configuration.exe "-r:$NUNIT -r:System.Xml" \
	$(find 002_Configuration/src -name '*.cs') stubs/test/Assertion.cs
cp 002_Configuration/config.xml "$OUT/"
cp "$NUNIT" "$OUT/"

[ "$1" = test ] || exit 0

# The stand-in machine: drives are folders named "X:" in the working folder.
mkdir -p "$RUN/C:" "$RUN/e:"
export MONO_IOMAP=all
export MONO_REGISTRY_PATH=$(mktemp -d)
cd "$RUN"
nunit-console -nologo -noshadow -labels -xml="$OUT/TestResult.xml" \
	"$OUT/CheckWire.dll" "$OUT/Configuration.exe" || status=$?
# The last line counts the tests from NUnit's result.
set -- $(sed -n 's/.*<test-results [^>]* total="\([0-9]*\)" errors="\([0-9]*\)" failures="\([0-9]*\)".* inconclusive="\([0-9]*\)".*/\1 \2 \3 \4/p' "$OUT/TestResult.xml")
echo "$(($1 - $2 - $3 - $4)) passed, $(($2 + $3)) failed"
exit ${status:-0}
