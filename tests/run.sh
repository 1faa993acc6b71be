#!/usr/bin/env bash
# Builds the program, the tests and the stand-ins, then runs every test under Xvfb with the serial
# shim preloaded. The Gen.V2 tests start the programmer stand-in themselves, one per test.
set -e
cd "$(dirname "$0")/.."
dotnet build -nologo -v q stubs/NfcProgrammerV2
dotnet build -nologo -v q tests/DriverProgrammer.Tests
gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
LD_PRELOAD=$PWD/stubs/ptyserial.so xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/DriverProgrammer.Tests/bin/Debug/net48/DriverProgrammer.Tests.dll -noappdomain -parallel none
