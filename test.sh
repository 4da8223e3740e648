#!/usr/bin/env bash
# Installs the Debian packages a fresh machine lacks, builds, and runs the tests.
set -eu
cd "$(dirname "$0")"
packages="mono-complete libmono-system-web-mvc3.0-cil mono-fastcgi-server4 nginx-light sqlite3"
if ! dpkg -s $packages > /dev/null 2>&1; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi
dotnet build tests/Mvc3Demo.Tests
filter=""
if [ "$(uname -m)" != x86_64 ]; then
  echo "No served package has SQLite.Interop for $(uname -m): the tests that open the database are left out."
  filter="-notrait Category=Database"
fi
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/Mvc3Demo.Tests/bin/Mvc3Demo.Tests.dll -appdomains required $filter
