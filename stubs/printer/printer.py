#!/usr/bin/env python3
"""Printer stand-in for the service tool: a plain stand-in for the POS receipt/label printer device.

It is not the printer and not a rebuild of the printer's firmware. It answers only the commands of
the program's command contract, from a small state given on the command line and from the values
the program wrote to it. It keeps no state between runs.

Start:
    python3 stubs/printer/printer.py LINK [--mode esc|tsc|star] [--paper ok|near-end|out]
        [--cover closed|open] [--drawer closed|open] [--error none|auto] [--model NAME]
It opens a pseudo-terminal in raw mode, links its device at LINK (say /tmp/ttyPRN0), prints
`ready LINK`, then prints one line per command received: `<- HEX  |TEXT|  meaning -> REPLY`.
Configure a printer whose COM port name or LPT device is LINK. Mono's SerialPort needs
modemlines.so (beside this file) in LD_PRELOAD to open a pty. Stop it with Ctrl-C or SIGTERM.

Commands answered (anything else is logged as raw bytes and ignored):
  esc and star mode (ESC/POS):
    DLE EOT n (n 1-4) status byte; GS r 2 drawer status; ESC p drawer pulse (drawer opens);
    GS V cut (counted); LF, ESC d n feed (counted); ESC J; ESC @; ESC t n (code page, stored);
    ESC E, ESC -, GS !, ESC a, ESC 3; FS &, FS .; GS h, GS w, GS H, GS f; GS k barcode;
    GS ( k QR code; GS ( A test print; GS v 0 raster image; GS I 65-68 printer info;
    GS g 0 reset counter / GS g 2 read counter (20 lines fed, 50 cuts); GS ( F black mark adjustment;
    GS ( L / GS 8 L graphics: fn 64 key code list, 65 delete all, 66 delete one, 67 store NV image,
      69 print NV image, 83 store download image, 85 print download image;
    DC2 ( A set / DC2 ( B get vendor values (cut beep, boot language, AD, ADF, ID, serial number,
      network, MAC, DIP, USB mode, paper width, label style, black mark, GS ( F values, code page);
    DC2 W, DC2 V, DC2 0 test pages, ESC ESC 4 block print, DC2 R factory restore, DC2 DLE n buzzer
      volume, GS u U 0xAA FW update.
  star mode only: ESC ACK SOH status (7 bytes), ESC ESC 0x80 n and GS RS { } n frames.
  tsc mode only (text lines ending in LF): ESC ! ? status; ~!I code page; SIZE, GAP, CLS, DIRECTION,
    TEXT, BARCODE, QRCODE, BAR, BOX, PRINT, SELFTEST, DENSITY, SPEED; CODEPAGE n (stored);
    DOWNLOAD [F,]"name",size,<raw data>; ZZZGETLEARNFLAG (reply the learn flag byte, 1 at start),
    ZZZCLSLEARNFLAG (flag becomes 0), ZZZDENSITYTST, ZZZDFUMODE.
  every mode: GS ( E user setup: fn 1 IN, fn 2 OUT, fn 5 set values, fn 6 read a value;
    writing key 0x70 (emulation: 0 ESC, 1 TSC) switches the mode.
"""
import argparse
import errno
import os
import re
import select
import signal
import sys
import time
import tty

S = {}                                 # device state: mode, start, paper, cover, drawer, error, model
STORE = {}                             # DC2 values by function byte
SETUP = {}                             # GS ( E user setup values by key
COUNTERS = {20: 0, 50: 0}              # GS g counters: 20 lines fed, 50 cuts
NV, DOWNLOADED = {}, {}                # graphics by key code (2 bytes): (width, height, data)
TSC = {'codepage': '437', 'learnflag': 1, 'files': {}}

DC2_DEFAULTS = {
    0x63: (2048).to_bytes(2, 'little'), 0x64: (1000).to_bytes(2, 'little'), 0x69: b'ID0001',
    0x73: b'SN000001', 0x6e: bytes([192, 168, 1, 100, 255, 255, 255, 0, 192, 168, 1, 1]),
    0x6d: bytes([0x00, 0x47, 0x50, 0x00, 0x00, 0x01]), 0x44: b'\0', 0x75: b'\0', 0x77: bytes([80]),
    0x6c: b'\0', 0x6b: b'\0', 0x46: bytes(6), 0x74: b'\0'}
DC2_NAMES = {
    0x61: 'cut beep', 0x62: 'boot language', 0x63: 'AD sensor value', 0x64: 'ADF', 0x69: 'printer ID',
    0x73: 'serial number', 0x6e: 'network', 0x6d: 'MAC', 0x44: 'DIP switches', 0x75: 'USB mode',
    0x77: 'paper width', 0x6c: 'label style', 0x6b: 'black mark mode', 0x46: 'black mark adjustment',
    0x74: 'code page'}

# Commands of fixed length: prefix -> (length, name)
ESC_FIXED = {
    b'\x10\x04': (3, 'DLE EOT'), b'\x1d\x72': (3, 'GS r'), b'\x1b\x70': (5, 'ESC p drawer pulse'),
    b'\x0a': (1, 'LF'), b'\x1b\x64': (3, 'ESC d feed'), b'\x1b\x4a': (3, 'ESC J feed'),
    b'\x1b\x40': (2, 'ESC @ init'), b'\x1b\x74': (3, 'ESC t code page'), b'\x1b\x45': (3, 'ESC E bold'),
    b'\x1b\x2d': (3, 'ESC - underline'), b'\x1d\x21': (3, 'GS ! size'), b'\x1b\x61': (3, 'ESC a align'),
    b'\x1c\x26': (2, 'FS & Chinese mode on'), b'\x1c\x2e': (2, 'FS . Chinese mode off'),
    b'\x1b\x33': (3, 'ESC 3 line spacing'), b'\x1d\x68': (3, 'GS h barcode height'),
    b'\x1d\x77': (3, 'GS w barcode width'), b'\x1d\x48': (3, 'GS H barcode text position'),
    b'\x1d\x66': (3, 'GS f barcode text font'), b'\x1d\x49': (3, 'GS I'), b'\x1d\x67\x30': (6, 'GS g 0'),
    b'\x1d\x67\x32': (6, 'GS g 2'), b'\x12\x28\x42': (6, 'DC2 ( B get'),
    b'\x12\x57': (2, 'DC2 W barcode test page'), b'\x12\x56': (2, 'DC2 V block print'),
    b'\x12\x30': (2, 'DC2 0 code page test page'), b'\x12\x52': (2, 'DC2 R factory restore'),
    b'\x12\x10': (3, 'DC2 DLE buzzer volume'), b'\x1d\x75\x55\xaa': (4, 'FW update mode'),
    b'\x1b\x1b\x04': (3, 'ESC ESC 4 block print')}
STAR_FIXED = {b'\x1b\x06\x01': (3, 'ESC ACK SOH status'), b'\x1b\x1b\x80': (4, 'Star frame ESC ESC 0x80'),
              b'\x1d\x1e\x7b\x7d': (5, 'Star frame GS RS { }')}
TSC_FIXED = {b'\x1b!?': (3, 'ESC ! ? status'), b'~!I': (3, '~!I code page')}


def u16(lo, hi):
    return lo + 256 * hi


def barcode_length(b):
    if b[2] <= 6:                                      # data ends with NUL
        end = b.find(b'\0', 3)
        return end + 1 if end >= 0 else len(b) + 1
    return 4 + b[3] if len(b) > 3 else len(b) + 1     # n then n bytes


# Commands of variable length: prefix -> (header bytes needed, length function, name)
GS_SETUP = {b'\x1d\x28\x45': (5, lambda b: 5 + u16(b[3], b[4]), 'GS ( E user setup')}
ESC_VARIABLE = {**GS_SETUP,
    b'\x1d\x56': (3, lambda b: 4 if b[2] in (0x41, 0x42) else 3, 'GS V cut'),
    b'\x1d\x6b': (3, barcode_length, 'GS k barcode'),
    b'\x1d\x28\x6b': (5, lambda b: 5 + u16(b[3], b[4]), 'GS ( k QR code'),
    b'\x1d\x28\x41': (5, lambda b: 5 + u16(b[3], b[4]), 'GS ( A test print'),
    b'\x1d\x28\x46': (5, lambda b: 5 + u16(b[3], b[4]), 'GS ( F black mark adjustment'),
    b'\x1d\x28\x4c': (5, lambda b: 5 + u16(b[3], b[4]), 'GS ( L graphics'),
    b'\x1d\x38\x4c': (7, lambda b: 7 + int.from_bytes(b[3:7], 'little'), 'GS 8 L graphics'),
    b'\x1d\x76\x30': (8, lambda b: 8 + u16(b[4], b[5]) * u16(b[6], b[7]), 'GS v 0 raster image'),
    b'\x12\x28\x41': (5, lambda b: 5 + u16(b[3], b[4]), 'DC2 ( A set')}
DOWNLOAD_RE = re.compile(rb'DOWNLOAD\s*(?:[FR]\s*,\s*)?"([^"]*)"\s*,\s*(\d+)\s*,')


def tables():
    if S['mode'] == 'tsc':
        return TSC_FIXED, GS_SETUP
    return ({**ESC_FIXED, **STAR_FIXED} if S['mode'] == 'star' else ESC_FIXED), ESC_VARIABLE


def table_command(b):
    """(length, prefix, name) of the table command at the start of b; length 0 = incomplete; None = none."""
    fixed, variable = tables()
    for prefix, (length, name) in fixed.items():
        if b.startswith(prefix):
            return length, prefix, name
    for prefix, (head, length, name) in variable.items():
        if b.startswith(prefix):
            return (length(b) if len(b) >= head else 0), prefix, name
    if any(len(b) < len(p) and p.startswith(b) for p in list(fixed) + list(variable)):
        return 0, b'', ''
    return None


def parse(b):
    """(length, meaning, reply) of the command at the start of b, or None to wait for more bytes."""
    found = table_command(b)
    if found:
        length, prefix, name = found
        if length == 0 or length > len(b):
            return None
        return (length,) + answer(b[:length], prefix, name)
    if S['mode'] == 'tsc':
        return parse_tsc(b)
    if b[0] >= 0x20:                                   # printable text (and GB18030 bytes)
        n = next((i for i, c in enumerate(b) if c < 0x20), len(b))
        return n, 'text', b''
    return unknown(b, b'\x0a\x10\x12\x1b\x1c\x1d')


def unknown(b, starts):
    """The first byte and the control bytes after it that start nothing known."""
    n = 1
    while n < len(b) and b[n] < 0x20 and b[n] not in starts:
        n += 1
    return n, 'unknown', b''


def status(n):
    out, cover, error = S['paper'] == 'out', S['cover'] == 'open', S['error'] == 'auto'
    bits = {1: 0x08 if out or cover or error else 0,
            2: (0x04 if cover else 0) | (0x20 if out else 0) | (0x40 if error else 0),
            3: 0x40 if error else 0,
            4: 0x0c if S['paper'] == 'near-end' else 0x60 if out else 0}
    return bytes([0x12 | bits[n]])


def answer(c, prefix, name):
    """(meaning, reply) of the complete command c found in the tables."""
    if prefix == b'\x10\x04':
        return (f'DLE EOT {c[2]} status', status(c[2])) if 1 <= c[2] <= 4 else (f'DLE EOT {c[2]}', b'')
    if prefix == b'\x1d\x72':
        if c[2] == 2:
            return 'GS r 2 drawer status', bytes([1 if S['drawer'] == 'closed' else 0])
        return f'GS r {c[2]}', b''
    if prefix == b'\x1b\x70':
        S['drawer'] = 'open'
        return 'ESC p drawer pulse: drawer open', b''
    if prefix == b'\x1d\x56':
        COUNTERS[50] += 1
        return f'GS V cut (cuts {COUNTERS[50]})', b''
    if prefix in (b'\x0a', b'\x1b\x64'):
        COUNTERS[20] += 1 if c == b'\n' else c[2]
        return f'{name} (lines {COUNTERS[20]})', b''
    if prefix == b'\x1b\x74':
        STORE[0x74] = c[2:3]
        return f'ESC t code page {c[2]}', b''
    if prefix == b'\x1d\x49':
        info = {65: b'V1.00', 66: b'BRITETO', 67: S['model'].encode(), 68: STORE[0x73]}.get(c[2])
        return (f'GS I {c[2]} printer info', b'\x5f' + info + b'\0') if info else (f'GS I {c[2]}', b'')
    if prefix in (b'\x1d\x67\x30', b'\x1d\x67\x32'):
        n = u16(c[4], c[5])
        if c[2] == 0x30:
            COUNTERS[n] = 0
            return f'GS g 0 reset counter {n}', b''
        return f'GS g 2 read counter {n}', b'\x5f' + str(COUNTERS.get(n, 0)).encode() + b'\0'
    if prefix == b'\x12\x28\x41':
        fn, data = c[5], c[6:]
        if fn == 0x63:
            return 'DC2 set AD sensor value: read only, ignored', b''
        STORE[fn] = data
        return f'DC2 set {DC2_NAMES.get(fn, hex(fn))} = {data.hex(" ")}', b''
    if prefix == b'\x12\x28\x42':
        return f'DC2 get {DC2_NAMES.get(c[5], hex(c[5]))}', STORE.get(c[5], b'')
    if prefix == b'\x12\x52':
        STORE.clear()
        STORE.update(DC2_DEFAULTS)
        return 'DC2 R factory restore: values reset', b''
    if prefix == b'\x1b\x06\x01':
        s2 = 0x20 if S['cover'] == 'open' else 0
        s4 = 0x08 if S['paper'] == 'out' else 0x04 if S['paper'] == 'near-end' else 0
        return 'ESC ACK SOH status', bytes([0x23, 0x86, s2, 0, s4, 0, 0])
    if prefix == b'\x1d\x28\x45':
        return user_setup(c[5:]), (setup_reply(c[6]) if c[5:6] == b'\x06' and len(c) > 6 else b'')
    if prefix == b'\x1d\x28\x46' and len(c) == 9:
        values, i = bytearray(STORE[0x46]), 3 if c[5] == 2 else 0
        values[i:i + 3] = c[6:9]
        STORE[0x46] = bytes(values)
        where = {1: 'print start', 2: 'cut position'}.get(c[5], f'a={c[5]}')
        return f'GS ( F black mark {where} {"backward" if c[6] else "forward"} {u16(c[7], c[8])}', b''
    if prefix == b'\x1d\x28\x41' and len(c) >= 7:
        kind = {2: 'self test', 3: 'rolling pattern'}.get(c[6], f'm={c[6]}')
        return f'GS ( A test print: {kind}', b''
    if prefix == b'\x1d\x28\x4c':
        return graphics(c[5:])
    if prefix == b'\x1d\x38\x4c':
        return graphics(c[7:])
    if prefix == b'\x1b!?':
        return name, bytes([(0x40 if S['cover'] == 'open' else 0) | (0x04 if S['paper'] == 'out' else 0)])
    if prefix == b'~!I':
        return name, TSC['codepage'].encode() + b'\r'
    return name, b''


def user_setup(d):
    fn = d[0] if d else None
    if fn in (1, 2):
        return f'GS ( E user setup {"IN" if fn == 1 else "OUT"}'
    if fn == 5:
        done = []
        for i in range(1, len(d) - 2, 3):
            key, value = d[i], u16(d[i + 1], d[i + 2])
            SETUP[key] = value
            done.append(f'{key:#04x}={value}')
            if key == 0x70:
                S['mode'] = 'tsc' if value == 1 else ('esc' if S['start'] == 'tsc' else S['start'])
                done.append(f'mode {S["mode"]}')
        return 'GS ( E set ' + ' '.join(done)
    if fn == 6 and len(d) > 1:
        return f'GS ( E read {d[1]:#04x}'
    return f'GS ( E fn {fn}'


def setup_reply(key):
    return b'\x37\x27' + bytes([key]) + b'\x1f' + b'%03d' % SETUP.get(key, 0) + b'\0'


def graphics(d):
    """GS ( L / GS 8 L, d from m (0x30) on."""
    fn = d[1] if len(d) > 1 else None
    if fn == 0x40:
        return 'graphics key code list', b'\x37\x70' + b''.join(NV) + b'\0'
    if fn == 0x41:
        NV.clear()
        return 'graphics delete all NV images', b''
    if fn == 0x42:
        known = NV.pop(d[2:4], None) is not None
        return f'graphics delete NV image {d[2:4].decode("latin-1")!r}{"" if known else " (not stored)"}', b''
    if fn in (0x43, 0x53) and len(d) >= 11:
        key, width, height, data = d[3:5], u16(d[6], d[7]), u16(d[8], d[9]), d[11:]
        (NV if fn == 0x43 else DOWNLOADED)[key] = (width, height, data)
        size = '' if len(data) == (width + 7) // 8 * height else f' (data {len(data)} bytes, expected ' \
            f'{(width + 7) // 8 * height})'
        kind = 'NV' if fn == 0x43 else 'download'
        return f'graphics store {kind} image {key.decode("latin-1")!r} {width}x{height}{size}', b''
    if fn in (0x45, 0x55):
        key, kind = d[2:4], ('NV' if fn == 0x45 else 'download')
        known = key in (NV if fn == 0x45 else DOWNLOADED)
        return f'graphics print {kind} image {key.decode("latin-1")!r}{"" if known else " (not stored)"}', b''
    return f'graphics fn {fn}', b''


TSC_NAMES = {'SIZE': 'label size', 'GAP': 'gap', 'CLS': 'clear image buffer', 'DIRECTION': 'direction',
             'TEXT': 'text', 'BARCODE': 'barcode', 'QRCODE': 'QR code', 'BAR': 'bar', 'BOX': 'box',
             'PRINT': 'label printed', 'SELFTEST': 'self test', 'DENSITY': 'density', 'SPEED': 'speed',
             'ZZZDENSITYTST': 'block print', 'ZZZDFUMODE': 'FW update mode'}


def parse_tsc(b):
    """A TSC line, DOWNLOAD with its raw data, or unknown control bytes."""
    if b[0] in b'\r\n':                                # line ends left over (after DOWNLOAD data, "\n\r")
        return len(b) - len(b.lstrip(b'\r\n')), '', b''
    if b[0] < 0x20:
        return unknown(b, b'\r\n\x1b\x1d')
    m = DOWNLOAD_RE.match(b)
    if m:
        end = m.end() + int(m.group(2))
        if len(b) < end:
            return None
        TSC['files'][m.group(1).decode('latin-1')] = b[m.end():end]
        return end, f'DOWNLOAD file "{m.group(1).decode("latin-1")}" {m.group(2).decode()} bytes', b''
    end = b.find(b'\n')
    if end < 0:
        return None
    line = b[:end].strip(b'\r ').decode('latin-1')
    word, _, arg = line.partition(' ')
    word = word.upper()
    if word == 'CODEPAGE':
        TSC['codepage'] = arg.strip()
        return end + 1, f'CODEPAGE {TSC["codepage"]} stored', b''
    if word == 'ZZZGETLEARNFLAG':
        return end + 1, 'read learn flag', bytes([TSC['learnflag']])
    if word == 'ZZZCLSLEARNFLAG':
        TSC['learnflag'] = 0
        return end + 1, 'learn flag cleared', b''
    return end + 1, TSC_NAMES.get(word, 'unknown'), b''


def log(cmd, meaning, reply):
    shown = cmd[:48]
    more = f' ... ({len(cmd)} bytes)' if len(cmd) > 48 else ''
    text = ''.join(chr(c) if 0x20 <= c < 0x7f else '.' for c in shown)
    line = f'<- {shown.hex(" ")}{more}  |{text}|'
    if meaning:
        line += f'  {meaning}'
    if reply:
        line += f' -> {reply.hex(" ")}'
    print(line, flush=True)


def run(master):
    buf, last = b'', time.time()
    while True:
        try:
            ready, _, _ = select.select([master], [], [], 1.0)
            data = os.read(master, 65536) if ready else b''
        except OSError as e:                           # EIO: no program has the port open
            if e.errno != errno.EIO:
                raise
            time.sleep(0.1)
            data = b''
        if data:
            buf, last = buf + data, time.time()
        elif buf and time.time() - last > 2:           # an incomplete command that never finished
            log(buf, 'incomplete, dropped', b'')
            buf = b''
        while buf:
            got = parse(buf)
            if got is None:
                break
            length, meaning, reply = got
            log(buf[:length], meaning, reply)
            if reply:
                os.write(master, reply)
            buf = buf[length:]


def main():
    ap = argparse.ArgumentParser(description='Plain stand-in for the POS printer device on a pty.')
    ap.add_argument('link')
    ap.add_argument('--mode', choices=['esc', 'tsc', 'star'], default='esc')
    ap.add_argument('--paper', choices=['ok', 'near-end', 'out'], default='ok')
    ap.add_argument('--cover', choices=['closed', 'open'], default='closed')
    ap.add_argument('--drawer', choices=['closed', 'open'], default='closed')
    ap.add_argument('--error', choices=['none', 'auto'], default='none')   # auto: an automatically recoverable error
    ap.add_argument('--model', default='POS80C')
    args = ap.parse_args()
    S.update(mode=args.mode, start=args.mode, paper=args.paper, cover=args.cover, drawer=args.drawer,
             error=args.error, model=args.model)
    STORE.update(DC2_DEFAULTS)
    SETUP.update({0x05: 4, 0x06: 5, 0x70: 1 if args.mode == 'tsc' else 0})
    SETUP.update({key: 0 for key in range(0x65, 0x6a)})

    master, slave = os.openpty()
    tty.setraw(slave)                                  # raw mode stays when the program reopens the port
    device = os.ttyname(slave)
    os.close(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(device, args.link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print(f'ready {args.link}', flush=True)
    try:
        run(master)
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(args.link) and os.readlink(args.link) == device:
            os.remove(args.link)


if __name__ == '__main__':
    main()
