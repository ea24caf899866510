#!/bin/sh
# Builds the native stand-ins into out/ with the names .NET's DllImport probing looks for on Linux:
# DllImport("X") -> libX.so beside the app; a name with a path, DllImport("WebServices/X"), gets no "lib" prefix:
# .NET probes WebServices/X.so (then WebServices/X) beside the app.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out="${1:-$here/out}"
cc="${CC:-cc}"
mkdir -p "$out/WebServices"
for n in SMKBABEL_HOSTDRIVER SMK3DOF_HOSTDRIVER DBoxWrapper; do
  "$cc" -shared -fPIC -O2 -o "$out/lib$n.so" "$here/$n.c"
done
for n in ProSimuladorCOM SMK_Diagnostic_Tool; do
  "$cc" -shared -fPIC -O2 -o "$out/WebServices/$n.so" "$here/$n.c"
done
