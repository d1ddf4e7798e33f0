#!/bin/bash
# Builds every project (through the test project's references) and runs the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build tests/Program.Tests/Program.Tests.csproj -c Release -nologo -v q
export MONO_IOMAP=all
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Program.Tests/bin/Release/net48/Program.Tests.dll -parallel none "$@"
