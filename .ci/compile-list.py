#!/usr/bin/env python3
"""Rewrites the <Compile Remove> list in src/Game.csproj: builds, leaves out each src file that
has an error, and repeats until the game assembly builds. Run from the project's root."""
import re, subprocess, sys

PROJ = "src/Game.csproj"
BEGIN = "<ItemGroup Condition=\"'$(AllFiles)' != 'true'\">"
art = sys.argv[1] if len(sys.argv) > 1 else "/tmp/compile-list-artifacts"

def write(excluded):
    text = open(PROJ).read()
    head, rest = text.split(BEGIN, 1)
    tail = rest.split("</ItemGroup>", 1)[1]
    items = "".join('\n    <Compile Remove="%s" />' % f for f in sorted(excluded))
    open(PROJ, "w").write(head + BEGIN + items + "\n  </ItemGroup>" + tail)

def errors(all_files):
    out = subprocess.run(["dotnet", "build", PROJ, "--artifacts-path", art, "-v", "q", "-nologo",
                          "-p:AllFiles=%s" % ("true" if all_files else "false")],
                         capture_output=True, text=True).stdout
    files, other = set(), set()
    for line in out.splitlines():
        if ": error " not in line:
            continue
        m = re.match(r"\s*(.*?)\(\d+,\d+\): error", line)
        path = m.group(1) if m else ""
        if "/src/" in path and "/stubs/" not in path:
            files.add(path.split("/src/", 1)[1])
        else:
            other.add(line.strip())
    return files, other

excluded, other = errors(True)
while True:
    if other:
        sys.exit("errors outside src:\n" + "\n".join(sorted(other)[:20]))
    write(excluded)
    new, other = errors(False)
    if not new and not other:
        break
    excluded |= new
print("%d files left out" % len(excluded))
