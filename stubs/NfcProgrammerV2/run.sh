#!/usr/bin/env bash
# Starts the NFC programmer Gen.V2 stand-in behind /dev/ttyUSB0: socat makes the pseudo-terminal,
# links it there and joins it to the stand-in's standard input and output. Runs until stopped.
# Argument: the file that keeps the programmer's stored offline profile.
here=$(cd "$(dirname "$0")" && pwd)
exec socat PTY,link=/dev/ttyUSB0,raw,echo=0 EXEC:"mono $here/bin/Debug/net48/NfcProgrammerV2.exe ${1:-/tmp/nfc-v2-profile.txt}"
