#!/bin/bash
# Builds every assembly into build/; "bash build.sh test" then runs every test in build/, which
# is also the stand-in Windows machine's working folder (see README.md).
set -e
cd "$(dirname "$0")"
TOP=$(pwd)
OUT=$TOP/build
NUNIT=/usr/lib/cli/nunit.framework-2.6.3/nunit.framework.dll
mkdir -p "$OUT"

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
# The stand-in browser, on PATH for the tests.
gcc -O2 -DIEXPLORE -o "$OUT/iexplore.exe" stubs/wininet.c
cp 001_CheckWire/CheckWire.dll.config "$OUT/"

# resource RESX NAME: compiles a .resx and gives the option that embeds it as NAME.resources.
resource() {
	resgen "$1" "$OUT/obj/$2.resources" > /dev/null
	echo "-resource:$OUT/obj/$2.resources,$2.resources"
}
mkdir -p "$OUT/obj"
SHM=005_ShellManager/src
FORMS="-r:System.Windows.Forms -r:System.Drawing"

compile library CheckWire.dll "-r:$NUNIT" \
	$(find 001_CheckWire/src -name '*.cs' ! -name CheckWire.cs) stubs/test/Assertion.cs
compile exe CheckWireConsole.exe "-r:$OUT/CheckWire.dll" 001_CheckWire/src/CheckWire.cs
compile exe Configuration.exe "-r:$NUNIT -r:System.Xml" \
	$(find 002_Configuration/src -name '*.cs') stubs/test/Assertion.cs
compile exe FileDelete.exe "-r:$OUT/CheckWire.dll -r:$NUNIT $FORMS $(resource $SHM/FileDelete/Welcome.resx FileDelete.Welcome)" \
	$(find $SHM/FileDelete -name '*.cs') stubs/test/Assertion.cs
compile library SectionSelector.dll "-r:$NUNIT $FORMS $(resource $SHM/SectionSelector/SectionSelector.resx SectionSelector.SectionSelector)" \
	$(find $SHM/SectionSelector -name '*.cs') stubs/test/Assertion.cs
compile library System.DirectoryServices.dll "" stubs/DirectoryServices/*.cs
compile library ShellManager.dll "-r:$OUT/CheckWire.dll -r:$OUT/Configuration.exe -r:$OUT/System.DirectoryServices.dll \
	-r:$NUNIT -r:System.Xml $FORMS $(resource $SHM/ShellManager/Confirmation.resx ShellManager.Confirmation) \
	$(resource $SHM/ShellManager/Status.resx ShellManager.Status) $(resource $SHM/ShellManager/ImageFactory.resx ShellManager.ImageFactory)" \
	$(find $SHM/ShellManager -name '*.cs') stubs/UrlHistory.cs stubs/test/Assertion.cs
compile winexe Example.exe "-r:$OUT/FileDelete.exe -r:$OUT/SectionSelector.dll -r:$OUT/ShellManager.dll $FORMS" \
	005_ShellManager/example/Example.cs
compile library ProfileLib.dll "-r:$OUT/CheckWire.dll -r:$OUT/ShellManager.dll -r:$NUNIT" \
	$(find 003_ProfileLib/src -name '*.cs') stubs/test/Assertion.cs
compile library SanitizeLib.dll "-r:$OUT/CheckWire.dll -r:$OUT/Configuration.exe -r:$OUT/FileDelete.exe \
	-r:$OUT/ShellManager.dll -r:$OUT/ProfileLib.dll -r:$NUNIT" $(find 004_SanitizeLib/src -name '*.cs') stubs/test/Assertion.cs
cp 002_Configuration/config.xml "$OUT/"
cp "$NUNIT" "$OUT/"

[ "$1" = test ] || exit 0

# The stand-in machine: drives are folders named "X:" in the working folder.
# The stand-in user's profile sits in the profiles folder of drive C:, beside one that is no
# user's, with its Application Data; HOME and the registry are new for every run.
rm -rf "$OUT/C:" "$OUT/c:"
export USERPROFILE="$OUT/C:/Documents and Settings/tester"
export SystemRoot="$OUT/C:/WINDOWS" ProgramFiles="$OUT/C:/Program Files" XDG_CONFIG_HOME="$USERPROFILE/Application Data"
mkdir -p "$USERPROFILE/Local Settings/Temporary Internet Files" "$XDG_CONFIG_HOME" "$OUT/C:/Documents and Settings/All Users" "$SystemRoot" "$ProgramFiles"
export HOME=$(mktemp -d)
export MONO_REGISTRY_PATH=$HOME/registry
export PATH="$OUT:$PATH"
# A small tmpfs on e: keeps its free space exact for the consume tests; as root the test run
# mounts one, and empties e: before every run.
mkdir -p "$OUT/e:"
if [ "$(id -u)" = 0 ] && ! mountpoint -q "$OUT/e:"; then
	mount -t tmpfs -o size=48m tmpfs "$OUT/e:"
fi
rm -rf "$OUT/e:"/*
export MONO_IOMAP=all
cd "$OUT"
nunit-console -nologo -noshadow -labels -xml="$OUT/TestResult.xml" \
	"$OUT/CheckWire.dll" "$OUT/Configuration.exe" "$OUT/FileDelete.exe" "$OUT/SectionSelector.dll" "$OUT/ShellManager.dll" "$OUT/ProfileLib.dll" "$OUT/SanitizeLib.dll" || status=$?
# The last line counts the tests from NUnit's result.
set -- $(sed -n 's/.*<test-results [^>]* total="\([0-9]*\)" errors="\([0-9]*\)" failures="\([0-9]*\)".* inconclusive="\([0-9]*\)".*/\1 \2 \3 \4/p' "$OUT/TestResult.xml")
echo "$(($1 - $2 - $3 - $4)) passed, $(($2 + $3)) failed"
exit ${status:-0}
