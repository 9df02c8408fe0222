#!/bin/bash
# Stand-in for the authentication program of the device (a sign-in service these machines lack):
# writes the logged-in user and his level where it would, for the programs to read.
#   stubs/signin.sh <user name> <level>      (a level of 10 or more is an administrator)
set -e
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(\"Software\\\\HTCommon\"); k.SetValue(\"LoginUserName\", \"$1\"); k.SetValue(\"AdminFlag\", ${2:-0}); k.Close();"
