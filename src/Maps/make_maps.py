#!/usr/bin/env python3
"""Writes each map file that ReadMapFile reads from its plain-text source NAME.txt (key<TAB>value
lines). Format: entry count (int32), one (key offset, value offset) int32 pair per entry, 8 bytes
of padding, then the NUL-terminated UTF-8 strings; offsets count from the start of the strings."""
import glob, os, struct

here = os.path.dirname(os.path.abspath(__file__))
for source in sorted(glob.glob(os.path.join(here, "*.txt"))):
    pairs = [line.rstrip("\n").split("\t", 1) for line in open(source, encoding="utf-8") if line.strip()]
    strings, table = bytearray(), bytearray()
    for key, value in pairs:
        table += struct.pack("<i", len(strings)); strings += key.encode("utf-8") + b"\0"
        table += struct.pack("<i", len(strings)); strings += value.encode("utf-8") + b"\0"
    with open(source[:-4], "wb") as out:
        out.write(struct.pack("<i", len(pairs)) + table + bytes(8) + strings)
