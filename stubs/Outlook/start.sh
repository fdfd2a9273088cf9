#!/bin/sh
# Builds the stand-in Outlook, installs the stand-in fc_cmd.exe (and its sample fc_cmd.txt, unless
# one is there already) where the add-in looks for it, CommonApplicationData/BraviTor (Mono:
# /usr/share/BraviTor), then starts Outlook with the add-in loaded.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q . >/dev/null
out=bin/Debug/net48
tool=/usr/share/BraviTor
mkdir -p "$tool"
cp "$out/fc_cmd.exe" "$tool/"
[ -f "$tool/fc_cmd.txt" ] || cp "$out/fc_cmd.txt" "$tool/"
MONO_IOMAP=all exec mono "$out/Outlook.exe"
