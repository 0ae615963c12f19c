#!/usr/bin/env python3
"""Device stand-in, not the real unit: plays a fiscal unit on a pseudo-terminal.

It opens a pseudo-terminal, prints the path of its serial end (and links it to --link, if given)
and answers the driver's frames there until it is stopped. --mode eklz plays the EKLZ unit
(eklz_unit.py), --mode fs the fiscal-storage unit (fs_unit.py). Mono's SerialPort needs the
ptyserial.so shim (ptyserial.c) preloaded to open the path.
"""
import argparse
import os
import pty
import sys
import tty


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--mode", choices=("eklz", "fs"), default="eklz")
    parser.add_argument("--link", help="also make this symlink to the serial end")
    parser.add_argument("--result", type=lambda s: int(s, 0), default=0,
                        help="answer every command with this result code (to try the error paths)")
    args = parser.parse_args()

    master, slave = pty.openpty()
    tty.setraw(slave)
    path = os.ttyname(slave)
    if args.link:
        if os.path.lexists(args.link):
            os.remove(args.link)
        os.symlink(path, args.link)
    print(args.link or path, flush=True)

    sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
    unit = __import__("eklz_unit" if args.mode == "eklz" else "fs_unit")
    unit.serve(master, args)


if __name__ == "__main__":
    main()
