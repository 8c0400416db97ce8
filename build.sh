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

# Native stand-ins for the Win32 DLLs the code imports (see README.md).
for dll in stubs/*.c; do
	gcc -shared -fPIC -O2 -o "$OUT/lib$(basename "$dll" .c).so" "$dll"
done
cp 001_CheckWire/CheckWire.dll.config "$OUT/"

compile library CheckWire.dll "-r:$NUNIT" \
	$(find 001_CheckWire/src -name '*.cs' ! -name CheckWire.cs) stubs/test/Assertion.cs
compile exe CheckWireConsole.exe "-r:$OUT/CheckWire.dll" 001_CheckWire/src/CheckWire.cs
compile exe Configuration.exe "-r:$NUNIT -r:System.Xml" \
	$(find 002_Configuration/src -name '*.cs') stubs/test/Assertion.cs
compile exe FileDelete.exe "-r:$OUT/CheckWire.dll -r:$NUNIT -r:System.Windows.Forms -r:System.Drawing" \
	$(find 005_ShellManager/src/FileDelete -name '*.cs') stubs/test/Assertion.cs
cp 002_Configuration/config.xml "$OUT/"
cp "$NUNIT" "$OUT/"

[ "$1" = test ] || exit 0

# The stand-in machine: drives are folders named "X:" in the working folder.
# A small tmpfs on e: keeps its free space exact for the consume tests; as root the test run
# mounts one, and empties e: before every run.
mkdir -p "$RUN/C:" "$RUN/e:"
if [ "$(id -u)" = 0 ] && ! mountpoint -q "$RUN/e:"; then
	mount -t tmpfs -o size=48m tmpfs "$RUN/e:"
fi
rm -rf "$RUN/e:"/*
export MONO_IOMAP=all
export MONO_REGISTRY_PATH=$(mktemp -d)
cd "$RUN"
nunit-console -nologo -noshadow -labels -xml="$OUT/TestResult.xml" \
	"$OUT/CheckWire.dll" "$OUT/Configuration.exe" "$OUT/FileDelete.exe" || status=$?
# The last line counts the tests from NUnit's result.
set -- $(sed -n 's/.*<test-results [^>]* total="\([0-9]*\)" errors="\([0-9]*\)" failures="\([0-9]*\)".* inconclusive="\([0-9]*\)".*/\1 \2 \3 \4/p' "$OUT/TestResult.xml")
echo "$(($1 - $2 - $3 - $4)) passed, $(($2 + $3)) failed"
exit ${status:-0}
