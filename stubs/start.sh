#!/usr/bin/env bash
# Starts the program with its stand-ins: builds it, the NFC programmer Gen.V2 stand-in and the
# serial shim, puts the stand-in behind /dev/ttyUSB0 and runs the program with the shim preloaded,
# under xvfb-run where there is no display. The cable programmer and the Gen.V1 reader stand-ins
# are built into the program.
set -e
cd "$(dirname "$0")/.."
dotnet build -nologo -v q stubs/NfcProgrammerV2
dotnet build -nologo -v q src
gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
rm -f /dev/ttyUSB0
stubs/NfcProgrammerV2/run.sh "${TMPDIR:-/tmp}/nfc-v2-profile.txt" &
programmer=$!
trap 'kill $programmer' EXIT
while [ ! -e /dev/ttyUSB0 ]; do sleep 0.1; done
display=
[ -n "${DISPLAY:-}" ] || display="xvfb-run -a"
LD_PRELOAD=$PWD/stubs/ptyserial.so $display mono src/bin/Debug/net48/DriverProgrammer.exe
