#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server used on this machine (stubs/sqlserver).

SQL Server cannot run here, so this small TDS 7.4 server, written with the Python 3 standard
library and sqlite3 only, takes its place for System.Data.SqlClient (Mono).  It binds 127.0.0.1,
creates a fresh SQLite file, loads the product's T-SQL schema script (every *.sql file of the
schema folder, in name order, statements separated by GO lines) and then answers PRELOGIN (no
encryption), LOGIN7 (any login), SQL batches, RPC calls (sp_executesql with typed parameters),
ATTENTION and transaction-manager requests with column metadata, rows, row counts and errors.
The T-SQL it receives is rewritten into SQLite where the meaning is the same; a statement that
still fails comes back as an ERROR token, so the client raises a SqlException.

Each column remembers its declared T-SQL type (kept in the SQLite declared type and in the table
__tsql_columns), so results carry the matching TDS type (int, bit, datetime, uniqueidentifier,
decimal, float, nvarchar, varbinary, ...).  Dates are stored as text 'YYYY-MM-DD HH:MM:SS.fff'.

Usage: python3 stubs/sqlserver/tds_server.py --port 14330 --schema database/ [--db path.sqlite]
Connection string: Data Source=127.0.0.1,14330;Initial Catalog=BIG;User ID=sa;Password=x;
"""
import argparse
import datetime as dt
import decimal
import glob
import math
import os
import random
import re
import select
import signal
import socket
import socketserver
import sqlite3
import struct
import sys
import tempfile
import threading
import traceback
import uuid

D = decimal.Decimal
decimal.getcontext().prec = 60
VERSION_TEXT = ('Microsoft SQL Server 2017 (RTM) - 14.0.1000.169 (X64)\n'
                '\tSQLite stand-in on this machine\n\tDeveloper Edition (64-bit)')
SERVER_NAME = 'SQLSTANDIN'
DB_PATH = None
LOG_SQL = False

# ----------------------------------------------------------------------------- T-SQL types
INT_SIZES = {'TINYINT': 1, 'SMALLINT': 2, 'INT': 4, 'BIGINT': 8}
STR_T = {'CHAR', 'VARCHAR', 'NCHAR', 'NVARCHAR', 'TEXT', 'NTEXT', 'XML'}
BIN_T = {'BINARY', 'VARBINARY', 'IMAGE'}
DEC_T = {'DECIMAL', 'NUMERIC', 'MONEY', 'SMALLMONEY'}
ALIASES = {'INTEGER': 'INT', 'DEC': 'DECIMAL', 'CHARACTER': 'CHAR', 'SYSNAME': 'NVARCHAR',
           'ROWVERSION': 'BINARY', 'TIMESTAMP': 'BINARY', 'SQL_VARIANT': 'NVARCHAR', 'DOUBLE': 'FLOAT',
           'HIERARCHYID': 'VARBINARY', 'GEOGRAPHY': 'VARBINARY', 'GEOMETRY': 'VARBINARY'}


class TT:
    """A T-SQL type: base name plus length/precision (a; -1 = MAX) and scale (b)."""
    __slots__ = ('base', 'a', 'b')

    def __init__(self, base, a=None, b=None):
        base = base.upper()
        if base == 'SYSNAME':
            a = 128
        if base in ('ROWVERSION', 'TIMESTAMP'):
            a = 8
        base = ALIASES.get(base, base)
        if base == 'FLOAT' and a is not None:
            base, a = ('REAL' if a <= 24 else 'FLOAT'), None
        if base in ('DECIMAL', 'NUMERIC'):
            a, b = (a or 18), (b or 0)
        if base in ('DATETIME2', 'DATETIMEOFFSET', 'TIME') and a is None:
            a = 7
        self.base, self.a, self.b = base, a, b

    @property
    def kind(self):
        b = self.base
        if b in INT_SIZES:
            return 'int'
        if b == 'BIT':
            return 'bit'
        if b in ('FLOAT', 'REAL'):
            return 'float'
        if b in DEC_T:
            return 'dec'
        if b in ('DATETIME', 'SMALLDATETIME'):
            return 'dt'
        if b in ('DATETIME2', 'DATETIMEOFFSET'):
            return 'dt2'
        if b == 'DATE':
            return 'date'
        if b == 'TIME':
            return 'time'
        if b == 'UNIQUEIDENTIFIER':
            return 'guid'
        if b in BIN_T:
            return 'bin'
        return 'str'

    def decl(self):
        s = self.base
        if self.a is not None:
            s += '_' + ('MAX' if self.a == -1 else str(self.a))
        if self.b is not None:
            s += '_' + str(self.b)
        if self.base in BIN_T:
            s += '_BLOB'
        if self.base == 'XML':
            s += '_TEXT'
        return 'T' + s          # the 'T' keeps these apart from SQLite's own 'int' / 'text' columns

    def sql(self):
        s = self.base.lower()
        if self.a is None or (self.base in ('DATETIME2', 'DATETIMEOFFSET', 'TIME') and self.a == 7):
            return s
        return s + '(' + ('max' if self.a == -1 else str(self.a)) + (',' + str(self.b) if self.b is not None else '') + ')'

    def __repr__(self):
        return self.sql()

    @staticmethod
    def from_decl(d):
        parts = ('TINT' if d.upper() == 'INTEGER' else d.upper())[1:].split('_')
        nums = [(-1 if p == 'MAX' else int(p)) for p in parts[1:] if p == 'MAX' or p.isdigit()]
        return TT(parts[0], *nums[:2])


def tt_from_str(s):
    m = re.match(r'^\s*\[?(\w+)\]?\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?\s*$', s)
    if not m:
        return TT('NVARCHAR', -1)
    a = None if m.group(2) is None else (-1 if m.group(2).upper() == 'MAX' else int(m.group(2)))
    return TT(m.group(1), a, None if m.group(3) is None else int(m.group(3)))


class DV:
    """A value read from a column with a declared T-SQL type (made by the sqlite3 converters)."""
    __slots__ = ('tt', 'raw')

    def __init__(self, tt, raw):
        self.tt, self.raw = tt, raw


_CONVERTERS = set()


def register_decl(decl):
    if decl.upper() in _CONVERTERS:
        return
    tt = TT.from_decl(decl)
    # sqlite3 hands a zero-length value to no converter (it reads as NULL): text columns read as they are.
    if tt.kind != 'str':
        sqlite3.register_converter(decl, lambda raw, tt=tt: DV(tt, raw))
    _CONVERTERS.add(decl.upper())


register_decl('INTEGER')


class TSQLError(Exception):
    def __init__(self, number, msg, abort=False, cls=16):
        Exception.__init__(self, msg)
        self.number, self.msg, self.abort, self.cls = number, msg, abort, cls


# ----------------------------------------------------------------------------- dates and values
EPOCH1900 = dt.datetime(1900, 1, 1)
MONTHS = ['JAN', 'FEB', 'MAR', 'APR', 'MAY', 'JUN', 'JUL', 'AUG', 'SEP', 'OCT', 'NOV', 'DEC']
_DT_ISO = re.compile(r'^(\d{4})-(\d{1,2})-(\d{1,2})(?:[ T](\d{1,2}):(\d{1,2})(?::(\d{1,2})(?:[.:,](\d{1,7}))?)?)?'
                     r'\s*(?:Z|[+-]\d{2}:?\d{2})?$')
_DT_YMD = re.compile(r'^(\d{4})(\d{2})(\d{2})(?:[ T](\d{1,2}):(\d{1,2})(?::(\d{1,2})(?:[.:,](\d{1,7}))?)?)?$')
_DT_SEP = re.compile(r'^(\d{1,4})([/.-])(\d{1,2})\2(\d{1,4})(?:[ T]+(\d{1,2}):(\d{1,2})(?::(\d{1,2})(?:[.:,](\d{1,7}))?)?'
                     r'\s*([AaPp][Mm])?)?$')
_DT_MON = re.compile(r'^([A-Za-z]{3})[a-z]*\.?\s+(\d{1,2}),?\s+(\d{4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2})(?:[.:](\d{1,7}))?)?'
                     r'\s*([AaPp][Mm])?)?$')
_TM = re.compile(r'^(\d{1,2}):(\d{2})(?::(\d{2})(?:[.:,](\d{1,7}))?)?\s*([AaPp][Mm])?$')
_NORM_DT = re.compile(r'^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$')
_LIT_DT = re.compile(r'^(\d{4}-\d{2}-\d{2}[ T]|\d{8} )\d{1,2}:\d{2}')


def _mk(y, mo, d, h=None, mi=None, s=None, frac=None, ampm=None):
    h = int(h or 0)
    if ampm:
        if ampm.upper() == 'PM' and h < 12:
            h += 12
        elif ampm.upper() == 'AM' and h == 12:
            h = 0
    y = int(y)
    if y < 100:
        y += 2000 if y < 50 else 1900
    us = int((frac or '0').ljust(6, '0')[:6])
    return dt.datetime(y, int(mo), int(d), h, int(mi or 0), int(s or 0), us)


def parse_dt(v, dmy=False):
    if v is None:
        return None
    if isinstance(v, DV):
        v = v.raw.decode('utf-8', 'replace')
    if isinstance(v, dt.datetime):
        return v
    if isinstance(v, dt.date):
        return dt.datetime(v.year, v.month, v.day)
    if isinstance(v, (int, float)):
        return EPOCH1900 + dt.timedelta(days=v)
    if isinstance(v, bytes):
        v = v.decode('utf-8', 'replace')
    s = str(v).strip()
    try:
        m = _DT_ISO.match(s) or _DT_YMD.match(s)
        if m:
            return _mk(*m.groups()[:7])
        m = _DT_SEP.match(s)
        if m:
            a, sep, b, c = m.group(1), m.group(2), m.group(3), m.group(4)
            if len(a) == 4:
                y, mo, d = a, b, c
            elif sep == '/' and not dmy:
                mo, d, y = a, b, c
            else:
                d, mo, y = a, b, c
            return _mk(y, mo, d, *m.groups()[4:9])
        m = _DT_MON.match(s)
        if m and m.group(1).upper() in MONTHS:
            return _mk(m.group(3), MONTHS.index(m.group(1).upper()) + 1, m.group(2), *m.groups()[3:8])
        m = _TM.match(s)
        if m:
            return _mk(1900, 1, 1, *m.groups())
    except ValueError:
        pass
    raise ValueError('Conversion failed when converting date and/or time from character string.')


def fmt_dt(d):
    # SQL Server keeps datetime in 1/300 s: stored that way, a value read back and sent again
    # compares equal to the stored one.
    ms = round(round(d.microsecond * 300 / 1e6) * 1000 / 300)
    if ms == 1000:
        d, ms = d.replace(microsecond=0) + dt.timedelta(seconds=1), 0
    return d.strftime('%Y-%m-%d %H:%M:%S.') + '%03d' % ms


def tstr(v):
    """A value as T-SQL shows it when converted to a string."""
    if isinstance(v, DV):
        return v.raw.decode('utf-8', 'replace')
    if isinstance(v, bool):
        return '1' if v else '0'
    if isinstance(v, float):
        if v == int(v) and abs(v) < 1e15:
            return str(int(v))
        return repr(v)
    if isinstance(v, bytes):
        return v.decode('utf-8', 'replace')
    if isinstance(v, dt.datetime):
        return fmt_dt(v)
    if isinstance(v, uuid.UUID):
        return str(v).upper()
    return str(v)


DT_STYLES = {1: '%m/%d/%y', 101: '%m/%d/%Y', 2: '%y.%m.%d', 102: '%Y.%m.%d', 3: '%d/%m/%y', 103: '%d/%m/%Y',
             4: '%d.%m.%y', 104: '%d.%m.%Y', 5: '%d-%m-%y', 105: '%d-%m-%Y', 6: '%d %b %y', 106: '%d %b %Y',
             7: '%b %d, %y', 107: '%b %d, %Y', 8: '%H:%M:%S', 108: '%H:%M:%S', 10: '%m-%d-%y', 110: '%m-%d-%Y',
             11: '%y/%m/%d', 111: '%Y/%m/%d', 12: '%y%m%d', 112: '%Y%m%d', 14: '%H:%M:%S:~', 114: '%H:%M:%S:~',
             20: '%Y-%m-%d %H:%M:%S', 120: '%Y-%m-%d %H:%M:%S', 21: '%Y-%m-%d %H:%M:%S.~', 121: '%Y-%m-%d %H:%M:%S.~',
             23: '%Y-%m-%d', 126: '%Y-%m-%dT%H:%M:%S.~', 127: '%Y-%m-%dT%H:%M:%S.~', 0: '%b %e %Y %l:%M%p',
             100: '%b %e %Y %l:%M%p', 9: '%b %e %Y %l:%M:%S:~%p', 109: '%b %e %Y %l:%M:%S:~%p'}


def fmt_style(d, style):
    f = DT_STYLES.get(style, '%Y-%m-%d %H:%M:%S.~')
    f = f.replace('%b', MONTHS[d.month - 1].title()).replace('%e', '%2d' % d.day)
    f = f.replace('%l', '%2d' % (d.hour % 12 or 12)).replace('%p', 'PM' if d.hour >= 12 else 'AM')
    return d.strftime(f.replace('~', '%03d' % (d.microsecond // 1000)))


def conv_value(tt, v, style=None, dmy=False):
    """CONVERT/CAST: a value to T-SQL type tt, as a value SQLite stores (int, float, str, bytes)."""
    if isinstance(v, DV):
        v = v.raw if tt.kind == 'bin' else v.raw.decode('utf-8', 'replace')
    if v is None:
        return None
    k = tt.kind
    if k == 'int':
        if isinstance(v, str):
            s = v.strip()
            if re.match(r'^[+-]?\d+$', s):
                return int(s)
            if s == '':
                return 0
            raise ValueError("Conversion failed when converting the varchar value '%s' to data type int." % v)
        if isinstance(v, bytes):
            return int.from_bytes(v, 'big') if v else 0
        return int(v)
    if k == 'bit':
        if isinstance(v, str):
            s = v.strip().lower()
            if s in ('true', '1'):
                return 1
            if s in ('false', '0'):
                return 0
            raise ValueError("Conversion failed when converting the varchar value '%s' to data type bit." % v)
        return 1 if v else 0
    if k == 'float':
        if isinstance(v, str):
            try:
                return float(v.strip() or 0)
            except ValueError:
                raise ValueError('Error converting data type varchar to float.')
        return float(v)
    if k == 'dec':
        try:
            d = D(repr(v)) if isinstance(v, float) else D(int.from_bytes(v, 'big')) if isinstance(v, bytes) \
                else D(v) if isinstance(v, int) else D(str(v).strip())
        except decimal.InvalidOperation:
            raise ValueError('Error converting data type varchar to numeric.')
        scale = tt.b if tt.b is not None else 4
        d = d.quantize(D(1).scaleb(-scale), rounding=decimal.ROUND_HALF_UP)
        return int(d) if scale == 0 else float(d)
    if k in ('dt', 'dt2', 'date'):
        d = parse_dt(v, dmy=dmy or style in (3, 4, 5, 103, 104, 105, 6, 106))
        if k == 'date':
            d = dt.datetime(d.year, d.month, d.day)
        return fmt_dt(d)
    if k == 'time':
        d = parse_dt(v) if not isinstance(v, str) or not _TM.match(v.strip()) else _mk(1900, 1, 1, *_TM.match(v.strip()).groups())
        return d.strftime('%H:%M:%S.') + '%07d' % (d.microsecond * 10)
    if k == 'guid':
        if isinstance(v, bytes) and len(v) == 16:
            return str(uuid.UUID(bytes_le=v)).upper()
        try:
            return str(uuid.UUID(str(v).strip())).upper()
        except ValueError:
            raise ValueError('Conversion failed when converting from a character string to uniqueidentifier.')
    if k == 'bin':
        if isinstance(v, bytes):
            return v
        if isinstance(v, int):
            return v.to_bytes(max(1, (v.bit_length() + 7) // 8), 'big')
        return str(v).encode('utf-16-le' if tt.base.startswith('N') else 'utf-8')
    # strings
    if style is not None and isinstance(v, str) and (_DT_ISO.match(v.strip()) or _DT_YMD.match(v.strip())):
        s = fmt_style(parse_dt(v), style)
    else:
        s = tstr(v)
    n = tt.a
    if n is None and tt.base in ('CHAR', 'VARCHAR', 'NCHAR', 'NVARCHAR'):
        n = 30
    if n and n > 0:
        s = s[:n]
        if tt.base in ('CHAR', 'NCHAR'):
            s = s.ljust(n)
    return s


def out_value(tt, v):
    """A stored value as the Python value that goes out for column type tt (raises ValueError)."""
    if v is None:
        return None
    k = tt.kind
    if isinstance(v, DV):
        if k == 'bin':
            return v.raw
        v = v.raw.decode('utf-8', 'replace')
    if k == 'int':
        if isinstance(v, str):
            s = v.strip()
            if s.lower() in ('true', 'false'):
                return int(s.lower() == 'true')
            try:
                r = int(s)
            except ValueError:
                r = int(float(s))
        elif isinstance(v, bytes):
            raise ValueError('binary as int')
        else:
            r = int(v)
        n = INT_SIZES[tt.base] * 8
        if not ((0 <= r < 256) if n == 8 else (-2 ** (n - 1) <= r < 2 ** (n - 1))):
            raise ValueError('Arithmetic overflow error converting expression to data type %s.' % tt.base.lower())
        return r
    if k == 'bit':
        return bool(conv_value(tt, v))
    if k == 'float':
        if isinstance(v, bytes):
            raise ValueError('binary as float')
        return float(v)
    if k == 'dec':
        if isinstance(v, bytes):
            raise ValueError('binary as decimal')
        return D(repr(v) if isinstance(v, float) else str(v).strip())
    if k in ('dt', 'dt2', 'date'):
        d = parse_dt(v)
        return d.date() if k == 'date' else d
    if k == 'time':
        if isinstance(v, str) and _TM.match(v.strip()):
            return _mk(1900, 1, 1, *_TM.match(v.strip()).groups()).time()
        return parse_dt(v).time()
    if k == 'guid':
        if isinstance(v, bytes):
            return uuid.UUID(bytes_le=v)
        return uuid.UUID(str(v).strip())
    if k == 'bin':
        if isinstance(v, bytes):
            return v
        if isinstance(v, str):
            return v.encode('utf-8')
        raise ValueError('number as binary')
    return tstr(v)


def infer_type(vals):
    kinds = set()
    big = False
    for v in vals:
        if v is None:
            continue
        if isinstance(v, DV):
            return v.tt
        if isinstance(v, bool):
            kinds.add('bit')
        elif isinstance(v, int):
            kinds.add('int')
            big = big or not (-2 ** 31 <= v < 2 ** 31)
        elif isinstance(v, float):
            kinds.add('float')
        elif isinstance(v, bytes):
            kinds.add('bin')
        else:
            kinds.add('str')
    if not kinds:
        return None
    if kinds <= {'int'}:
        return TT('BIGINT' if big else 'INT')
    if kinds <= {'int', 'float'}:
        return TT('FLOAT')
    if kinds == {'bin'}:
        return TT('VARBINARY', -1)
    if kinds == {'str'} and all(_NORM_DT.match(v) for v in vals if isinstance(v, str)):
        return TT('DATETIME')
    return TT('NVARCHAR', -1)


# ----------------------------------------------------------------------------- SQL functions
_tl = threading.local()


def _udf(fn):
    def w(*a):
        try:
            return fn(*a)
        except Exception as e:
            _tl.err = str(e) or e.__class__.__name__
            raise
    return w


DATEPARTS = {'YY': 'year', 'YYYY': 'year', 'YEAR': 'year', 'QQ': 'quarter', 'Q': 'quarter', 'QUARTER': 'quarter',
             'MM': 'month', 'M': 'month', 'MONTH': 'month', 'DY': 'dayofyear', 'Y': 'dayofyear',
             'DAYOFYEAR': 'dayofyear', 'DD': 'day', 'D': 'day', 'DAY': 'day', 'WK': 'week', 'WW': 'week',
             'WEEK': 'week', 'DW': 'weekday', 'W': 'weekday', 'WEEKDAY': 'weekday', 'HH': 'hour', 'HOUR': 'hour',
             'MI': 'minute', 'N': 'minute', 'MINUTE': 'minute', 'SS': 'second', 'S': 'second', 'SECOND': 'second',
             'MS': 'millisecond', 'MILLISECOND': 'millisecond', 'MCS': 'microsecond', 'MICROSECOND': 'microsecond',
             'NS': 'nanosecond', 'NANOSECOND': 'nanosecond'}
_UNIT_US = {'hour': 3600 * 10 ** 6, 'minute': 60 * 10 ** 6, 'second': 10 ** 6, 'millisecond': 1000,
            'microsecond': 1, 'nanosecond': 1}


def _part(p):
    p = DATEPARTS.get(str(p).upper().strip("'"))
    if not p:
        raise ValueError('Invalid date part.')
    return p


def f_datediff(part, a, b):
    if a is None or b is None:
        return None
    p, a, b = _part(part), parse_dt(a), parse_dt(b)
    if p == 'year':
        return b.year - a.year
    if p == 'quarter':
        return (b.year * 4 + (b.month - 1) // 3) - (a.year * 4 + (a.month - 1) // 3)
    if p == 'month':
        return (b.year * 12 + b.month) - (a.year * 12 + a.month)
    if p in ('day', 'dayofyear', 'weekday'):
        return (b.date() - a.date()).days
    if p == 'week':
        return b.date().toordinal() // 7 - a.date().toordinal() // 7
    unit = _UNIT_US[p]

    def us(d):
        return ((d.toordinal() * 86400 + d.hour * 3600 + d.minute * 60 + d.second) * 10 ** 6 + d.microsecond)
    r = us(b) // unit - us(a) // unit
    return r * 1000 if p == 'nanosecond' else r


def _add_months(d, n):
    m = d.month - 1 + n
    y, m = d.year + m // 12, m % 12 + 1
    days = [31, 29 if (y % 4 == 0 and y % 100 != 0) or y % 400 == 0 else 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31]
    return d.replace(year=y, month=m, day=min(d.day, days[m - 1]))


def f_dateadd(part, n, d):
    if n is None or d is None:
        return None
    p, d, n = _part(part), parse_dt(d), int(float(n))
    if p == 'year':
        d = _add_months(d, 12 * n)
    elif p == 'quarter':
        d = _add_months(d, 3 * n)
    elif p == 'month':
        d = _add_months(d, n)
    elif p in ('day', 'dayofyear', 'weekday'):
        d = d + dt.timedelta(days=n)
    elif p == 'week':
        d = d + dt.timedelta(days=7 * n)
    else:
        d = d + dt.timedelta(microseconds=_UNIT_US[p] * n / (1000 if p == 'nanosecond' else 1))
    return fmt_dt(d)


def f_datepart(part, d):
    if d is None:
        return None
    p, d = _part(part), parse_dt(d)
    return {'year': d.year, 'quarter': (d.month - 1) // 3 + 1, 'month': d.month, 'day': d.day,
            'dayofyear': d.timetuple().tm_yday, 'week': int(d.strftime('%U')) + 1,
            'weekday': d.isoweekday() % 7 + 1, 'hour': d.hour, 'minute': d.minute, 'second': d.second,
            'millisecond': d.microsecond // 1000, 'microsecond': d.microsecond,
            'nanosecond': d.microsecond * 1000}[p]


def f_datename(part, d):
    if d is None:
        return None
    p, dd = _part(part), parse_dt(d)
    if p == 'month':
        return dd.strftime('%B')
    if p == 'weekday':
        return dd.strftime('%A')
    return str(f_datepart(part, d))


def f_charindex(f, s, start=1):
    if f is None or s is None:
        return None
    start = max(int(start or 1), 1)
    return str(s).lower().find(str(f).lower(), start - 1) + 1


def f_substring(s, start, n):
    if s is None or start is None or n is None:
        return None
    if int(n) < 0:
        raise ValueError('Invalid length parameter passed to the substring function.')
    b = s if isinstance(s, bytes) else tstr(s)
    start, end = int(start), int(start) + int(n)
    start = max(start, 1)
    return b[start - 1:end - 1] if end > start else b[:0]


def f_stuff(s, start, n, r):
    if s is None or start is None or n is None:
        return None
    s, start, n = tstr(s), int(start), int(n)
    if start < 1 or start > len(s) or n < 0:
        return None
    return s[:start - 1] + (tstr(r) if r is not None else '') + s[start - 1 + n:]


def f_str(x, length=10, dec=0):
    if x is None:
        return None
    s = '%.*f' % (int(dec), float(x))
    return s.rjust(int(length)) if len(s) <= int(length) else '*' * int(length)


def f_patindex(p, s):
    if p is None or s is None:
        return None
    rx = ''
    i = 0
    while i < len(p):
        c = p[i]
        if c == '%':
            rx += '.*'
        elif c == '_':
            rx += '.'
        elif c == '[':
            j = p.find(']', i)
            if j < 0:
                rx += re.escape(c)
            else:
                body = p[i + 1:j]
                rx += '[' + ('^' + body[1:] if body.startswith('^') else body) + ']'
                i = j
        else:
            rx += re.escape(c)
        i += 1
    m = re.match('(?is)^' + rx.replace('.*', '(.*?)', 1) if rx.startswith('.*') else '(?is)^' + rx, tstr(s))
    if not m:
        return 0
    return (m.end(1) + 1) if rx.startswith('.*') else 1


def f_norm(kind, v):
    """Trigger helper: keeps BIT columns 0/1 and DATETIME columns in the stored text form."""
    if v is None:
        return None
    try:
        if kind == 'BIT':
            return v if v in (0, 1) else conv_value(TT('BIT'), v)
        if kind == 'DATE':
            return fmt_dt(parse_dt(v).replace(hour=0, minute=0, second=0, microsecond=0))
        if isinstance(v, str) and _NORM_DT.match(v):
            return v
        return fmt_dt(parse_dt(v))
    except Exception:
        return v


def f_xmlesc(s):
    return None if s is None else tstr(s).replace('&', '&amp;').replace('<', '&lt;').replace('>', '&gt;')


def f_isnumeric(s):
    try:
        float(tstr(s))
        return 1
    except (ValueError, TypeError):
        return 0


def f_isdate(s):
    try:
        parse_dt(s)
        return 1
    except (ValueError, TypeError):
        return 0


SERVERPROPS = {'PRODUCTVERSION': '14.0.1000.169', 'PRODUCTLEVEL': 'RTM', 'EDITION': 'Developer Edition (64-bit)',
               'ENGINEEDITION': 3, 'SERVERNAME': SERVER_NAME, 'MACHINENAME': SERVER_NAME, 'INSTANCENAME': None,
               'COLLATION': 'SQL_Latin1_General_CP1_CI_AS', 'ISINTEGRATEDSECURITYONLY': 0, 'ISCLUSTERED': 0,
               'PRODUCTMAJORVERSION': '14', 'PRODUCTMINORVERSION': '0', 'ISFULLTEXTINSTALLED': 0}


def register_functions(conn, sess=None):
    def f(name, n, fn):
        conn.create_function(name, n, _udf(fn))
    now = lambda: fmt_dt(dt.datetime.now())
    f('GETDATE', 0, now)
    f('SYSDATETIME', 0, now)
    f('GETUTCDATE', 0, lambda: fmt_dt(dt.datetime.utcnow()))
    f('SYSUTCDATETIME', 0, lambda: fmt_dt(dt.datetime.utcnow()))
    f('NEWID', 0, lambda: str(uuid.uuid4()).upper())
    f('LEN', 1, lambda s: None if s is None else len(tstr(s).rstrip(' ')))
    f('DATALENGTH', 1, lambda s: None if s is None else len(s) if isinstance(s, bytes) else len(tstr(s)))
    f('CHARINDEX', 2, f_charindex)
    f('CHARINDEX', 3, f_charindex)
    f('PATINDEX', 2, f_patindex)
    f('TSQL_LEFT', 2, lambda s, n: None if s is None or n is None else tstr(s)[:max(int(n), 0)])
    f('TSQL_RIGHT', 2, lambda s, n: None if s is None or n is None else (tstr(s)[-int(n):] if int(n) > 0 else ''))
    f('SUBSTRING', 3, f_substring)
    f('STUFF', 4, f_stuff)
    f('REPLICATE', 2, lambda s, n: None if s is None or n is None else tstr(s) * max(int(n), 0))
    f('SPACE', 1, lambda n: None if n is None else ' ' * max(int(n), 0))
    f('REVERSE', 1, lambda s: None if s is None else tstr(s)[::-1])
    f('STR', 1, f_str)
    f('STR', 2, f_str)
    f('STR', 3, f_str)
    f('CONCAT', -1, lambda *a: ''.join(tstr(x) for x in a if x is not None))
    f('QUOTENAME', 1, lambda s: None if s is None else '[' + tstr(s).replace(']', ']]') + ']')
    f('TSQL_CONVERT', 2, lambda t, v: conv_value(tt_from_str(t), v))
    f('TSQL_CONVERT', 3, lambda t, v, st: conv_value(tt_from_str(t), v, None if st is None else int(st)))

    def tryconv(t, v, st=None):
        try:
            return conv_value(tt_from_str(t), v, None if st is None else int(st))
        except Exception:
            return None
    conn.create_function('TSQL_TRYCONVERT', 2, tryconv)
    conn.create_function('TSQL_TRYCONVERT', 3, tryconv)
    f('DATEDIFF', 3, f_datediff)
    f('DATEDIFF_BIG', 3, f_datediff)
    f('DATEADD', 3, f_dateadd)
    f('DATEPART', 2, f_datepart)
    f('DATENAME', 2, f_datename)
    f('YEAR', 1, lambda d: f_datepart('year', d))
    f('MONTH', 1, lambda d: f_datepart('month', d))
    f('DAY', 1, lambda d: f_datepart('day', d))
    f('EOMONTH', 1, lambda d: None if d is None else fmt_dt(_add_months(parse_dt(d).replace(day=1, hour=0, minute=0, second=0, microsecond=0), 1) - dt.timedelta(days=1)))
    f('DATEFROMPARTS', 3, lambda y, m, d: fmt_dt(dt.datetime(int(y), int(m), int(d))))
    f('ISDATE', 1, f_isdate)
    f('ISNUMERIC', 1, f_isnumeric)
    f('FLOOR', 1, lambda x: None if x is None else (math.floor(x) if isinstance(x, float) else x))
    f('CEILING', 1, lambda x: None if x is None else (math.ceil(x) if isinstance(x, float) else x))
    f('POWER', 2, lambda x, y: None if x is None or y is None else x ** y)
    f('SQRT', 1, lambda x: None if x is None else math.sqrt(x))
    f('LOG', 1, lambda x: None if x is None else math.log(x))
    f('LOG10', 1, lambda x: None if x is None else math.log10(x))
    f('EXP', 1, lambda x: None if x is None else math.exp(x))
    f('PI', 0, lambda: math.pi)
    f('RAND', 0, random.random)
    f('RAND', 1, lambda s: random.Random(s).random())
    f('SERVERPROPERTY', 1, lambda p: SERVERPROPS.get(str(p).upper()))
    f('TSQL_NORM', 2, f_norm)
    f('TSQL_XMLESC', 1, f_xmlesc)
    f('OBJECT_ID', 1, lambda n: object_id(n))
    f('OBJECT_ID', 2, lambda n, t: object_id(n))
    f('HOST_NAME', 0, lambda: sess.host if sess else '')
    f('APP_NAME', 0, lambda: sess.app if sess else '')
    f('DB_NAME', 0, lambda: sess.db if sess else 'master')
    f('DB_ID', 0, lambda: 5)
    f('DB_ID', 1, lambda n: 5)
    for nm in ('SUSER_SNAME', 'SUSER_NAME', 'USER_NAME', 'ORIGINAL_LOGIN'):
        f(nm, 0, lambda: sess.user if sess else 'sa')
    f('ERROR_MESSAGE', 0, lambda: sess.last_error[1] if sess and sess.last_error else None)
    f('ERROR_NUMBER', 0, lambda: sess.last_error[0] if sess and sess.last_error else None)


def object_id(name):
    if name is None:
        return None
    n = re.sub(r'[\[\]"]', '', str(name)).split('.')[-1].upper()
    with SCHEMA_LOCK:
        if n in SCHEMA or n in VIEWS:
            return (sum(ord(c) * 31 ** i for i, c in enumerate(n)) % 2000000000) + 1
    return None


# ----------------------------------------------------------------------------- tokens and tree
_TOK = re.compile(r"""(?P<ws>\s+)|(?P<c1>--[^\n]*)|(?P<c2>/\*.*?\*/)|(?P<str>[Nn]?'(?:[^']|'')*')
|(?P<br>\[(?:[^\]]|\]\])*\])|(?P<dq>"(?:[^"]|"")*")|(?P<var>@@?[\w#$@]+)|(?P<hex>0[xX][0-9A-Fa-f]*)
|(?P<num>(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)|(?P<id>[^\W\d][\w#$]*|\#[\w#$]*)
|(?P<op><>|!=|>=|<=|!<|!>|\|\||[-+*/%=<>(),.;~&|^!:{}])|(?P<bad>.)""", re.S | re.X)


class Tok:
    __slots__ = ('k', 't', 'sp')

    def __init__(self, k, t, sp=True):
        self.k, self.t, self.sp = k, t, sp

    @property
    def u(self):
        return self.t.upper() if self.k == 'id' else ''

    def is_(self, *w):
        return self.k == 'id' and self.t.upper() in w

    def op(self, *o):
        return self.k == 'op' and self.t in o

    @property
    def isname(self):
        return self.k in ('id', 'qid')

    def __repr__(self):
        return render(self)


class G(list):
    """A parenthesised group of items (tokens and groups)."""
    sp = True


def mkG(items, sp=True):
    g = G(items)
    g.sp = sp
    return g


def tokenize(sql):
    out, sp = [], False
    for m in _TOK.finditer(sql):
        g, s = m.lastgroup, m.group()
        if g in ('ws', 'c1', 'c2'):
            sp = True
            continue
        if g == 'str':
            out.append(Tok('str', s[s.index("'") + 1:-1].replace("''", "'"), sp))
        elif g in ('br', 'dq'):
            out.append(Tok('qid', s[1:-1].replace(']]', ']') if g == 'br' else s[1:-1].replace('""', '"'), sp))
        elif g == 'bad':
            raise TSQLError(102, "Incorrect syntax near '%s'." % s, True)
        else:
            out.append(Tok({'var': 'var', 'hex': 'hex', 'num': 'num', 'id': 'id', 'op': 'op'}[g], s, sp))
        sp = False
    return out


def render(t):
    if t.k == 'qid' or (t.k == 'id' and t.t.startswith('#')):
        return '"' + t.t.replace('"', '""') + '"'
    if t.k == 'str':
        return "'" + t.t.replace("'", "''") + "'"
    if t.k == 'hex':
        h = t.t[2:]
        return "X'" + ('0' + h if len(h) % 2 else h) + "'"
    return t.t


def tree(toks):
    root = G()
    stack = [root]
    for t in toks:
        if t.op('('):
            g = G()
            g.sp = t.sp
            stack[-1].append(g)
            stack.append(g)
        elif t.op(')') and len(stack) > 1:
            stack.pop()
        else:
            stack[-1].append(t)
    if len(stack) > 1:
        raise TSQLError(102, "Incorrect syntax near '('.", True)
    return root


def flat(items, out=None):
    out = [] if out is None else out
    for x in items:
        if isinstance(x, G):
            out.append(Tok('op', '(', x.sp))
            flat(x, out)
            out.append(Tok('op', ')', False))
        else:
            out.append(x)
    return out


def emit(items):
    parts, prev = [], None
    for i, t in enumerate(flat(items)):
        # T-SQL ends a number where a letter follows ("ID=5AND" reads as "ID=5 AND"), and reads
        # adjoining bracketed names as two ("[BIGLOGICS][Activation]", a table and its alias);
        # SQLite needs the space.
        if i and (t.sp or (prev.k == 'num' and t.k == 'id') or (prev.k == 'qid' and t.k == 'qid')):
            parts.append(' ')
        parts.append(render(t))
        prev = t
    return ''.join(parts)


def split_commas(items):
    res, cur = [], []
    for x in items:
        if isinstance(x, Tok) and x.op(','):
            res.append(cur)
            cur = []
        else:
            cur.append(x)
    if cur or res:
        res.append(cur)
    return res


def find_kw(items, *w, start=0):
    for i in range(start, len(items)):
        x = items[i]
        if isinstance(x, Tok) and x.is_(*w) and not (i and isinstance(items[i - 1], Tok) and items[i - 1].op('.')):
            return i
    return -1


def norm_names(toks):
    """db.dbo.name / dbo.name -> name, INFORMATION_SCHEMA.X -> INFORMATION_SCHEMA_X, sys.X -> sys_X."""
    out = []
    i, n = 0, len(toks)
    while i < n:
        t = toks[i]
        if t.isname and i + 2 < n and toks[i + 1].op('.'):
            if toks[i + 2].isname and toks[i + 2].t.upper() == 'DBO' and i + 3 < n and toks[i + 3].op('.'):
                i += 4
                out.append(Tok(toks[i].k, toks[i].t, t.sp)) if i < n else None
                i += 1
                continue
            if toks[i + 2].op('.') and i + 3 < n and toks[i + 3].isname:   # db..table
                out.append(Tok(toks[i + 3].k, toks[i + 3].t, t.sp))
                i += 4
                continue
            if t.t.upper() in ('DBO', 'INFORMATION_SCHEMA', 'SYS') and toks[i + 2].isname and \
                    not (out and out[-1].op('.')):
                if t.t.upper() == 'DBO':
                    out.append(Tok(toks[i + 2].k, toks[i + 2].t, t.sp))
                else:
                    out.append(Tok('id', t.t.upper() + '_' + toks[i + 2].t.upper(), t.sp))
                i += 3
                continue
        out.append(t)
        i += 1
    return out


# ----------------------------------------------------------------------------- statements
STARTERS = {'SELECT', 'INSERT', 'UPDATE', 'DELETE', 'IF', 'ELSE', 'BEGIN', 'END', 'SET', 'DECLARE', 'CREATE', 'BACKUP', 'RESTORE',
            'DROP', 'ALTER', 'TRUNCATE', 'EXEC', 'EXECUTE', 'PRINT', 'RETURN', 'WHILE', 'USE', 'COMMIT', 'ROLLBACK',
            'SAVE', 'MERGE', 'GRANT', 'RAISERROR', 'THROW', 'BREAK', 'CONTINUE', 'WAITFOR', 'DBCC', 'DENY', 'REVOKE',
            'CHECKPOINT'}


def _stmt_end(toks, i):
    n = len(toks)
    first = toks[i].u
    depth = case = 0
    seen_set = seen_values = seen_update = False
    seen_select = first == 'SELECT'
    if first == 'ALTER' and i + 1 < n and toks[i + 1].is_('DATABASE'):
        j = i
        while j < n and not toks[j].op(';'):
            j += 1
        return j
    j = i + 1
    while j < n:
        t = toks[j]
        if t.k == 'op':
            if t.t == '(':
                depth += 1
            elif t.t == ')':
                depth -= 1
                if depth < 0:
                    return j
            elif t.t == ';' and depth == 0:
                return j
        elif t.k == 'id' and not toks[j - 1].op('.'):
            u = t.u
            prev = toks[j - 1].u
            if u == 'CASE':
                case += 1
            elif u == 'END':
                if case:
                    case -= 1
                elif depth == 0:
                    return j
            elif depth == 0 and case == 0 and u in STARTERS:
                if u == 'SELECT':
                    if prev in ('UNION', 'ALL', 'EXCEPT', 'INTERSECT'):
                        pass
                    elif first in ('INSERT', 'WITH', 'CREATE') and not seen_values and not seen_select:
                        seen_select = True
                    else:
                        return j
                elif u == 'SET' and (first in ('UPDATE', 'ALTER') or seen_update) and not seen_set:
                    seen_set = True
                elif u in ('DROP', 'ALTER') and first == 'ALTER' and prev not in ('', ')'):
                    pass
                elif u == 'IF' and prev in ('TABLE', 'VIEW', 'INDEX', 'PROCEDURE', 'PROC', 'FUNCTION',
                                            'TRIGGER', 'COLUMN', 'CONSTRAINT', 'DATABASE'):
                    pass
                elif u in ('INSERT', 'UPDATE', 'DELETE') and first in ('WITH', 'CREATE', 'MERGE') or \
                        u == 'DELETE' and prev == 'ON' or u == 'UPDATE' and prev == 'ON':
                    seen_update = seen_update or u == 'UPDATE' and first == 'WITH'
                else:
                    return j
            elif u == 'VALUES' and depth == 0:
                seen_values = True
        j += 1
    return n


def parse_stmts(toks, i=0, block=False):
    nodes = []
    n = len(toks)
    while i < n:
        t = toks[i]
        if t.op(';'):
            i += 1
            continue
        if block and t.is_('END'):
            return nodes, i + 1
        node, i = parse_stmt(toks, i)
        nodes.append(node)
    if block:
        raise TSQLError(102, "Incorrect syntax near the end of the batch: BEGIN without END.", True)
    return nodes, i


def parse_stmt(toks, i):
    n = len(toks)
    while i < n and toks[i].op(';'):
        i += 1
    t = toks[i]
    nxt = toks[i + 1] if i + 1 < n else None
    if t.is_('BEGIN') and not (nxt and nxt.is_('TRAN', 'TRANSACTION', 'DISTRIBUTED', 'TRY', 'CATCH')):
        body, i = parse_stmts(toks, i + 1, True)
        return ('block', body), i
    if t.is_('BEGIN') and nxt.is_('TRY'):
        body, i = parse_stmts(toks, i + 2, True)
        if i < n and toks[i].is_('TRY'):
            i += 1
        catch = []
        if i + 1 < n and toks[i].is_('BEGIN') and toks[i + 1].is_('CATCH'):
            catch, i = parse_stmts(toks, i + 2, True)
            if i < n and toks[i].is_('CATCH'):
                i += 1
        return ('try', body, catch), i
    if t.is_('IF', 'WHILE'):
        j, depth = i + 1, 0
        while j < n:
            x = toks[j]
            if x.op('('):
                depth += 1
            elif x.op(')'):
                depth -= 1
            elif depth == 0 and x.k == 'id' and x.u in STARTERS and not toks[j - 1].op('.'):
                break
            j += 1
        cond = toks[i + 1:j]
        if j >= n or not cond:
            raise TSQLError(102, "Incorrect syntax near '%s'." % t.t, True)
        body, j = parse_stmt(toks, j)
        while j < n and toks[j].op(';'):
            j += 1
        other = None
        if t.is_('IF') and j < n and toks[j].is_('ELSE'):
            other, j = parse_stmt(toks, j + 1)
        return (t.u.lower(), cond, body, other), j
    if t.is_('ELSE', 'END'):
        raise TSQLError(156, "Incorrect syntax near the keyword '%s'." % t.t, True)
    j = _stmt_end(toks, i)
    node = ('simple', toks[i:j])
    if j < n and toks[j].op(';'):
        j += 1
    return node, j


# ----------------------------------------------------------------------------- schema
class Col:
    __slots__ = ('name', 'tt', 'nullable', 'dflt_t', 'dflt_s', 'ident', 'seed', 'pk', 'computed')

    def __init__(self, name, tt, nullable=True, dflt_t=None, dflt_s=None, ident=False, seed=1, pk=False, computed=None):
        self.name, self.tt, self.nullable, self.dflt_t, self.dflt_s = name, tt, nullable, dflt_t, dflt_s
        self.ident, self.seed, self.pk, self.computed = ident, seed, pk, computed


class Table:
    def __init__(self, name, cols):
        self.name, self.cols = name, cols

    def col(self, name):
        for c in self.cols:
            if c.name.upper() == name.upper():
                return c
        return None

    @property
    def ident(self):
        return next((c for c in self.cols if c.ident), None)


SCHEMA = {}
VIEWS = set()
SCHEMA_LOCK = threading.RLock()
META_SQL = ['CREATE TABLE IF NOT EXISTS __tsql_columns (tbl CLOB COLLATE NOCASE, col CLOB COLLATE NOCASE, '
            'ord INTNUM, type CLOB, base CLOB, charlen INTNUM, prec INTNUM, scale INTNUM, nullable INTNUM, '
            'dflt_t CLOB, dflt_s CLOB, ident INTNUM, seed INTNUM, pk INTNUM, computed CLOB)',
            'CREATE TABLE IF NOT EXISTS __tsql_databases (name CLOB COLLATE NOCASE PRIMARY KEY, database_id INTNUM)',
            "INSERT OR IGNORE INTO __tsql_databases VALUES ('master',1),('tempdb',2),('model',3),('msdb',4)",
            "CREATE VIEW IF NOT EXISTS INFORMATION_SCHEMA_TABLES AS SELECT (SELECT name FROM __tsql_databases "
            "WHERE database_id=5) AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, CASE type WHEN 'view' "
            "THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM sqlite_master WHERE type IN ('table','view') "
            "AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_%' ESCAPE '\\' AND name NOT LIKE 'INFORMATION\\_SCHEMA%' "
            "ESCAPE '\\' AND name NOT LIKE 'sys%'",
            "CREATE VIEW IF NOT EXISTS INFORMATION_SCHEMA_COLUMNS AS SELECT (SELECT name FROM __tsql_databases "
            "WHERE database_id=5) AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, tbl AS TABLE_NAME, col AS COLUMN_NAME, "
            "ord AS ORDINAL_POSITION, dflt_t AS COLUMN_DEFAULT, CASE nullable WHEN 1 THEN 'YES' ELSE 'NO' END AS "
            "IS_NULLABLE, lower(base) AS DATA_TYPE, charlen AS CHARACTER_MAXIMUM_LENGTH, prec AS NUMERIC_PRECISION, "
            "scale AS NUMERIC_SCALE FROM __tsql_columns",
            "CREATE VIEW IF NOT EXISTS sys_databases AS SELECT name, database_id, 140 AS compatibility_level, "
            "0 AS state, 'ONLINE' AS state_desc FROM __tsql_databases",
            "CREATE VIEW IF NOT EXISTS sysdatabases AS SELECT name, database_id AS dbid FROM __tsql_databases",
            "CREATE VIEW IF NOT EXISTS sys_objects AS SELECT name, OBJECT_ID(name) AS object_id, CASE type WHEN "
            "'table' THEN 'U' WHEN 'view' THEN 'V' ELSE 'IX' END AS type, 1 AS schema_id FROM sqlite_master "
            "WHERE name NOT LIKE 'sqlite%'",
            "CREATE VIEW IF NOT EXISTS sysobjects AS SELECT name, object_id AS id, type AS xtype, type FROM sys_objects",
            "CREATE VIEW IF NOT EXISTS sys_tables AS SELECT name, object_id, type, schema_id FROM sys_objects "
            "WHERE type='U' AND name NOT LIKE '\\_\\_%' ESCAPE '\\'",
            "CREATE VIEW IF NOT EXISTS sys_views AS SELECT name, object_id, type, schema_id FROM sys_objects WHERE type='V'",
            "CREATE VIEW IF NOT EXISTS sys_columns AS SELECT col AS name, OBJECT_ID(tbl) AS object_id, ord AS column_id "
            "FROM __tsql_columns"]


def load_meta(conn):
    with SCHEMA_LOCK:
        SCHEMA.clear()
        VIEWS.clear()
        for r in conn.execute('SELECT tbl, col, type, nullable, dflt_t, dflt_s, ident, seed, pk, computed '
                              'FROM __tsql_columns ORDER BY tbl, ord'):
            t = SCHEMA.setdefault(r[0].upper(), Table(r[0], []))
            tt = tt_from_str(r[2])
            register_decl(tt.decl())
            t.cols.append(Col(r[1], tt, bool(r[3]), r[4], r[5], bool(r[6]), r[7] or 1, bool(r[8]), r[9]))
        for (name,) in conn.execute("SELECT name FROM sqlite_master WHERE type='view'"):
            VIEWS.add(name.upper())


def save_meta(conn, t):
    conn.execute('DELETE FROM __tsql_columns WHERE tbl=?', (t.name,))
    for i, c in enumerate(t.cols):
        tt = c.tt
        charlen = (tt.a if tt.a is not None else 1) if tt.kind in ('str', 'bin') else None
        if tt.base in ('TEXT', 'IMAGE'):
            charlen = 2147483647
        elif tt.base in ('NTEXT',):
            charlen = 1073741823
        prec = {'int': {'TINYINT': 3, 'SMALLINT': 5, 'INT': 10, 'BIGINT': 19}.get(tt.base), 'float': 53,
                'dec': tt.a or (19 if tt.base == 'MONEY' else 10)}.get(tt.kind)
        scale = (tt.b if tt.b is not None else 4) if tt.kind == 'dec' else (0 if tt.kind == 'int' else None)
        conn.execute('INSERT INTO __tsql_columns VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)',
                     (t.name, c.name, i + 1, tt.sql(), tt.base.lower(), charlen, prec, scale, int(c.nullable),
                      c.dflt_t, c.dflt_s, int(c.ident), c.seed, int(c.pk), c.computed))


def q(name):
    return '"' + name.replace('"', '""') + '"'


def table_sql(t, name=None):
    ident = t.ident
    pks = [c for c in t.cols if c.pk]
    parts = []
    for c in t.cols:
        if c is ident:
            parts.append(q(c.name) + ' INTEGER PRIMARY KEY AUTOINCREMENT')
            continue
        decl = c.tt.decl()
        register_decl(decl)
        if c.computed:
            parts.append('%s %s GENERATED ALWAYS AS (%s) VIRTUAL' % (q(c.name), decl, c.computed))
            continue
        s = q(c.name) + ' ' + decl
        if c.tt.kind in ('str', 'guid'):
            s += ' COLLATE NOCASE'
        if not c.nullable:
            s += ' NOT NULL'
        if c.dflt_s is not None:
            s += ' DEFAULT (' + c.dflt_s + ')'
        parts.append(s)
    if pks and not (ident and pks == [ident]):
        parts.append(('UNIQUE (' if ident else 'PRIMARY KEY (') + ', '.join(q(c.name) for c in pks) + ')')
    return 'CREATE TABLE %s (%s)' % (q(name or t.name), ', '.join(parts))


def make_triggers(conn, t):
    fix = [(c, 'BIT') for c in t.cols if c.tt.kind == 'bit' and not c.computed] + \
          [(c, 'DATE' if c.tt.kind == 'date' else 'DT') for c in t.cols if c.tt.kind in ('dt', 'dt2', 'date') and not c.computed]
    if not fix:
        return
    sets = ', '.join('%s=TSQL_NORM(%r, %s)' % (q(c.name), k, q(c.name)) for c, k in fix)
    glob_dt = "'[0-9][0-9][0-9][0-9]-[0-9][0-9]-[0-9][0-9] [0-9][0-9]:[0-9][0-9]:[0-9][0-9].[0-9][0-9][0-9]'"
    when = ' OR '.join('NEW.%s NOT IN (0, 1)' % q(c.name) if k == 'BIT' else
                       'NEW.%s NOT GLOB %s' % (q(c.name), glob_dt if k == 'DT' else
                                               "'[0-9][0-9][0-9][0-9]-[0-9][0-9]-[0-9][0-9] 00:00:00.000'")
                       for c, k in fix)
    tn = q(t.name)
    conn.execute('CREATE TRIGGER %s AFTER INSERT ON %s WHEN %s BEGIN UPDATE %s SET %s WHERE rowid=NEW.rowid; END'
                 % (q('__norm_i_' + t.name), tn, when, tn, sets))
    conn.execute('CREATE TRIGGER %s AFTER UPDATE OF %s ON %s WHEN %s BEGIN UPDATE %s SET %s WHERE rowid=NEW.rowid; END'
                 % (q('__norm_u_' + t.name), ', '.join(q(c.name) for c, k in fix), tn, when, tn, sets))


def create_table(conn, t):
    with SCHEMA_LOCK:
        if t.name.upper() in SCHEMA or t.name.upper() in VIEWS:
            raise TSQLError(2714, "There is already an object named '%s' in the database." % t.name)
        conn.execute(table_sql(t))
        make_triggers(conn, t)
        if t.ident and t.ident.seed != 1:
            conn.execute('INSERT INTO sqlite_sequence (name, seq) VALUES (?, ?)', (t.name, t.ident.seed - 1))
        save_meta(conn, t)
        SCHEMA[t.name.upper()] = t


def rebuild_table(conn, t, old_cols):
    """Re-create table t (new column list) keeping its rows, indexes and identity counter."""
    with SCHEMA_LOCK:
        idx = [r[0] for r in conn.execute("SELECT sql FROM sqlite_master WHERE type='index' AND tbl_name=? "
                                          "AND sql IS NOT NULL", (t.name,))]
        seq = conn.execute("SELECT seq FROM sqlite_sequence WHERE name=?", (t.name,)).fetchall() \
            if conn.execute("SELECT 1 FROM sqlite_master WHERE name='sqlite_sequence'").fetchall() else []
        common = ', '.join(q(c.name) for c in t.cols if c.name.upper() in old_cols and not c.computed)
        rows = common and conn.execute('SELECT 1 FROM %s LIMIT 1' % q(t.name)).fetchall()
        conn.execute('SAVEPOINT rebuild')
        try:
            if rows:
                conn.execute('CREATE TEMP TABLE __rebuild AS SELECT %s FROM %s' % (common, q(t.name)))
            conn.execute('DROP TABLE ' + q(t.name))
            conn.execute(table_sql(t))
            if rows:
                conn.execute('INSERT INTO %s (%s) SELECT %s FROM temp.__rebuild' % (q(t.name), common, common))
                conn.execute('DROP TABLE temp.__rebuild')
            for s in idx:
                conn.execute(s)
            make_triggers(conn, t)
            if seq:
                conn.execute('DELETE FROM sqlite_sequence WHERE name=?', (t.name,))
                conn.execute('INSERT INTO sqlite_sequence (name, seq) VALUES (?, ?)', (t.name, seq[0][0]))
            save_meta(conn, t)
            conn.execute('RELEASE rebuild')
        except Exception:
            conn.execute('ROLLBACK TO rebuild')
            conn.execute('RELEASE rebuild')
            raise
        SCHEMA[t.name.upper()] = t


def find_scope(items, scope=None):
    """Tables named after FROM/JOIN/UPDATE/INTO (any depth): {alias or table (upper): table (upper)}."""
    scope = scope if scope is not None else {'': []}
    stop = {'WHERE', 'INNER', 'LEFT', 'RIGHT', 'FULL', 'CROSS', 'OUTER', 'JOIN', 'ON', 'GROUP', 'ORDER', 'HAVING',
            'UNION', 'EXCEPT', 'INTERSECT', 'SET', 'VALUES', 'SELECT', 'OUTPUT', 'WITH', 'OPTION', 'FOR', 'AS',
            'DEFAULT', 'WHEN', 'THEN', 'ELSE', 'END', 'AND', 'OR', 'LIMIT', 'DELETE', 'UPDATE', 'INSERT', 'APPLY',
            'PIVOT', 'UNPIVOT', 'TOP', 'FROM', 'NOT', 'IN', 'IS', 'LIKE', 'BETWEEN', 'EXISTS'}
    n = len(items)
    i = 0
    while i < n:
        x = items[i]
        if isinstance(x, G):
            find_scope(x, scope)
        elif x.is_('FROM', 'JOIN', 'UPDATE', 'INTO', 'APPLY'):
            while True:
                i += 1
                if i < n and isinstance(items[i], Tok) and items[i].is_('TOP'):
                    i += 2
                if i >= n:
                    break
                y = items[i]
                table = None
                if isinstance(y, G):
                    find_scope(y, scope)
                elif y.isname and y.u not in stop:
                    table = y.t.upper()
                else:
                    break
                alias = None
                if i + 1 < n and isinstance(items[i + 1], Tok) and items[i + 1].is_('AS'):
                    i += 1
                if i + 1 < n and isinstance(items[i + 1], Tok) and items[i + 1].isname and items[i + 1].u not in stop:
                    alias = items[i + 1].t.upper()
                    i += 1
                if table:
                    scope[table] = table
                    scope[''].append(table)
                if alias:
                    scope[alias] = table
                if x.is_('FROM') and i + 1 < n and isinstance(items[i + 1], Tok) and items[i + 1].op(','):
                    i += 1
                    continue
                break
        i += 1
    return scope


def col_origin(scope, qual, col):
    """(Table, Col) that a column reference names, or (None, None)."""
    with SCHEMA_LOCK:
        names = [scope.get(qual.upper(), qual.upper())] if qual else scope.get('', [])
        for tn in names:
            t = SCHEMA.get(tn) if tn else None
            c = t.col(col) if t else None
            if c:
                return t, c
    return None, None


def col_type(scope, qual, col):
    c = col_origin(scope, qual, col)[1]
    return c.tt if c else None


# ----------------------------------------------------------------------------- T-SQL -> SQLite
NOT_FUNCS = {'IN', 'EXISTS', 'VALUES', 'AND', 'OR', 'NOT', 'ON', 'WHERE', 'SELECT', 'THEN', 'ELSE', 'WHEN', 'OVER',
             'AS', 'FROM', 'JOIN', 'INTO', 'BY', 'IS', 'LIKE', 'CASE', 'END', 'RETURNING', 'HAVING', 'SET', 'TOP',
             'WITH', 'TABLE', 'UNION', 'ALL', 'DISTINCT', 'APPLY', 'USING', 'LIMIT', 'OUTPUT'}
STRFUNCS = {'LTRIM', 'RTRIM', 'TRIM', 'STR', 'REPLACE', 'SUBSTRING', 'LEFT', 'RIGHT', 'UPPER', 'LOWER', 'REPLICATE',
            'STUFF', 'CHAR', 'NCHAR', 'SPACE', 'CONCAT', 'QUOTENAME', 'FORMAT', 'REVERSE', 'DB_NAME', 'HOST_NAME',
            'SUSER_SNAME', 'USER_NAME', 'APP_NAME', 'CONCAT_WS', 'STRING_AGG', 'DATENAME', 'NEWID', 'TSQL_LEFT',
            'TSQL_RIGHT', 'GROUP_CONCAT'}
CMP_OPS = ('=', '<>', '!=', '<', '>', '<=', '>=')
HINT_INT = {'LEN', 'DATALENGTH', 'CHARINDEX', 'PATINDEX', 'DATEDIFF', 'DATEPART', 'YEAR', 'MONTH', 'DAY', 'ASCII',
            'UNICODE', 'COUNT', 'OBJECT_ID', 'DB_ID', 'ISNUMERIC', 'ISDATE', 'RANK', 'DENSE_RANK', 'NTILE',
            'ERROR_NUMBER', 'SIGN'}
HINT_DT = {'GETDATE', 'GETUTCDATE', 'SYSDATETIME', 'SYSUTCDATETIME', 'DATEADD', 'EOMONTH', 'DATEFROMPARTS',
           'CURRENT_TIMESTAMP'}
SPECIAL_VARS = {'@@ROWCOUNT': TT('INT'), '@@IDENTITY': TT('NUMERIC', 38, 0), '@@TRANCOUNT': TT('INT'),
                '@@ERROR': TT('INT'), '@@VERSION': TT('NVARCHAR', 300), '@@SPID': TT('SMALLINT'),
                '@@SERVERNAME': TT('NVARCHAR', 128), '@@SERVICENAME': TT('NVARCHAR', 128),
                '@@LANGUAGE': TT('NVARCHAR', 128), '@@DATEFIRST': TT('TINYINT'), '@@TEXTSIZE': TT('INT'),
                '@@MAX_PRECISION': TT('TINYINT'), '@@FETCH_STATUS': TT('INT'), '@@NESTLEVEL': TT('INT'),
                '@@LOCK_TIMEOUT': TT('INT'), '@@OPTIONS': TT('INT'), '@@MICROSOFTVERSION': TT('INT'),
                '@@DBTS': TT('VARBINARY', 8), '@@PROCID': TT('INT'), '@@CONNECTIONS': TT('INT')}


def is_call(items, i):
    return (i + 1 < len(items) and isinstance(items[i], Tok) and items[i].k == 'id' and isinstance(items[i + 1], G)
            and items[i].u not in NOT_FUNCS and not (i and isinstance(items[i - 1], Tok) and items[i - 1].op('.')))


def unit_right(L, j):
    """End (exclusive) of the operand that starts at L[j], or None."""
    if j >= len(L):
        return None
    x = L[j]
    if isinstance(x, G):
        return j + 1
    if is_call(L, j):
        return j + 2
    if x.is_('CASE'):
        d = 0
        for k in range(j, len(L)):
            if isinstance(L[k], Tok) and L[k].is_('CASE'):
                d += 1
            elif isinstance(L[k], Tok) and L[k].is_('END'):
                d -= 1
                if d == 0:
                    return k + 1
        return None
    if x.isname and x.u not in NOT_FUNCS:
        k = j + 1
        while k + 1 < len(L) and isinstance(L[k], Tok) and L[k].op('.') and isinstance(L[k + 1], Tok) and L[k + 1].isname:
            k += 2
        return k
    if x.k in ('str', 'num', 'var', 'hex'):
        return j + 1
    if x.op('-', '+', '~'):
        return unit_right(L, j + 1)
    return None


def unit_left(L, j):
    """Start of the operand that ends at L[j] (inclusive), or None."""
    if j < 0:
        return None
    x = L[j]
    if isinstance(x, G):
        return j - 1 if is_call(L, j - 1) else j
    if x.is_('END'):
        d = 0
        for k in range(j, -1, -1):
            if isinstance(L[k], Tok) and L[k].is_('END'):
                d += 1
            elif isinstance(L[k], Tok) and L[k].is_('CASE'):
                d -= 1
                if d == 0:
                    return k
        return None
    if x.isname and x.u not in NOT_FUNCS:
        k = j
        while k - 2 >= 0 and isinstance(L[k - 1], Tok) and L[k - 1].op('.') and isinstance(L[k - 2], Tok) and L[k - 2].isname:
            k -= 2
        return k
    if x.k in ('str', 'num', 'var', 'hex'):
        return j
    return None


def type_from_items(items):
    """A type written as tokens: NVARCHAR (50) / DECIMAL(18,2) / [int]."""
    if not items or not isinstance(items[0], Tok):
        return None
    base = items[0].t
    args = []
    if len(items) > 1 and isinstance(items[1], G):
        for a in split_commas(items[1]):
            if a and isinstance(a[0], Tok):
                args.append(-1 if a[0].u == 'MAX' else int(float(a[0].t)) if a[0].k == 'num' else None)
    elif len(items) > 1 and isinstance(items[1], Tok) and items[1].is_('PRECISION'):
        base = 'FLOAT'
    return TT(base, *args[:2])


class Rewriter:
    def __init__(self, sess, items):
        self.sess = sess
        self.scope = find_scope(items)
        self.applies = find_applies(items)

    def var_type(self, name):
        if name.startswith('@@'):
            return SPECIAL_VARS.get(name.upper())
        if self.sess:
            v = self.sess.lookup_var(name[1:])
            return v[0] if v else None
        return None

    def unit_type(self, U):
        """Type of a plain operand: column, qualified column or variable."""
        if len(U) == 1 and isinstance(U[0], Tok):
            x = U[0]
            if x.k == 'var':
                return self.var_type(x.t)
            if x.isname:
                return col_type(self.scope, None, x.t)
        if len(U) == 3 and all(isinstance(x, Tok) for x in U) and U[0].isname and U[1].op('.') and U[2].isname:
            ap = self.applies.get(U[0].t.upper())
            if ap and U[2].t.upper() in ap[1]:
                return Rewriter(self.sess, list(ap[0])).hint(ap[2][ap[1][U[2].t.upper()]][0])
            return col_type(self.scope, U[0].t, U[2].t)
        return None

    # --- type hints of select items
    def hint(self, U):
        while len(U) == 1 and isinstance(U[0], G) and not (U[0] and isinstance(U[0][0], Tok) and U[0][0].is_('SELECT')):
            U = list(U[0])
        if not U:
            return None
        x = U[0]
        if len(U) == 1 and isinstance(x, Tok):
            if x.k == 'str':
                return TT('VARCHAR', max(len(x.t), 1))
            if x.k == 'num':
                if re.match(r'^\d+$', x.t):
                    return TT('INT') if int(x.t) < 2 ** 31 else TT('BIGINT')
                return TT('FLOAT') if 'e' in x.t.lower() else TT('NUMERIC', 38, len(x.t.split('.')[1]) if '.' in x.t else 0)
            if x.is_('CURRENT_TIMESTAMP'):
                return TT('DATETIME')
        if len(U) == 1 and isinstance(x, G):
            items = select_items(list(x))
            if items and items[0][0]:
                inner = Rewriter(self.sess, list(x))
                return inner.hint(items[0][0])
            return None
        t = self.unit_type(U)
        if t:
            return t
        if isinstance(x, Tok) and x.is_('CASE'):
            k = find_kw(U, 'THEN')
            if k >= 0:
                e = k + 1
                while e < len(U) and not (isinstance(U[e], Tok) and U[e].is_('WHEN', 'ELSE', 'END')):
                    e += 1
                return self.hint(U[k + 1:e])
        if len(U) == 2 and is_call(U, 0):
            f, args = x.u, split_commas(U[1])
            if f in ('CAST', 'TRY_CAST'):
                k = max((i for i, y in enumerate(U[1]) if isinstance(y, Tok) and y.is_('AS')), default=-1)
                return type_from_items(U[1][k + 1:]) if k >= 0 else None
            if f in ('CONVERT', 'TRY_CONVERT'):
                return type_from_items(args[0]) if args else None
            if f in ('ISNULL', 'COALESCE', 'IFNULL', 'MAX', 'MIN', 'SUM', 'AVG', 'ABS', 'ROUND', 'FLOOR',
                     'CEILING', 'NULLIF'):
                for a in args:
                    h = self.hint(a)
                    if h:
                        return h
                return None
            if f == 'IIF' and len(args) == 3:
                return self.hint(args[1]) or self.hint(args[2])
            if f in HINT_INT:
                return TT('INT')
            if f in ('COUNT_BIG', 'ROW_NUMBER'):
                return TT('BIGINT')
            if f in HINT_DT:
                return TT('DATETIME')
            if f in ('SCOPE_IDENTITY', 'IDENT_CURRENT'):
                return TT('NUMERIC', 38, 0)
            if f == 'NEWID':
                return TT('UNIQUEIDENTIFIER')
            if f in ('FOR_XML',):
                return TT('NVARCHAR', -1)
            if f in STRFUNCS:
                return TT('NVARCHAR', 4000)
            return None
        if any(isinstance(y, Tok) and y.op('+', '||') for y in U) and self.expr_stringy(U):
            return TT('NVARCHAR', 4000)
        return None

    # --- string concatenation
    def stringy(self, U):
        if not U:
            return False
        x = U[0]
        if len(U) == 1:
            if isinstance(x, G):
                inner = list(x)
                if inner and isinstance(inner[0], Tok) and inner[0].is_('SELECT'):
                    items = select_items(inner)
                    return bool(items and items[0][0] and Rewriter(self.sess, inner).expr_stringy(items[0][0]))
                return self.expr_stringy(inner)
            if x.k == 'str':
                return True
        if isinstance(x, Tok) and x.is_('CASE'):
            parts, cur, take = [], [], False
            for y in U[1:]:
                if isinstance(y, Tok) and y.is_('WHEN', 'THEN', 'ELSE', 'END'):
                    if take:
                        parts.append(cur)
                    cur, take = [], y.is_('THEN', 'ELSE')
                else:
                    cur.append(y)
            return any(self.expr_stringy(p) for p in parts)
        if len(U) == 2 and is_call(U, 0):
            f, args = x.u, split_commas(U[1])
            if f in ('CAST', 'TRY_CAST', 'CONVERT', 'TRY_CONVERT'):
                t = self.hint(U)
                return bool(t and t.kind == 'str')
            if f in STRFUNCS:
                return True
            if f in ('ISNULL', 'COALESCE', 'IFNULL', 'NULLIF', 'MAX', 'MIN'):
                return any(self.expr_stringy(a) for a in args)
            if f == 'IIF':
                return any(self.expr_stringy(a) for a in args[1:])
            return False
        t = self.unit_type(U)
        return bool(t and t.kind == 'str')

    def expr_stringy(self, U):
        seg, segs = [], []
        for y in U:
            if isinstance(y, Tok) and y.op('+', '||'):
                segs.append(seg)
                seg = []
            else:
                seg.append(y)
        segs.append(seg)
        return any(self.stringy(s) for s in segs if s)

    def p_concat(self, L):
        for x in L:
            if isinstance(x, G):
                self.p_concat(x)
        chains, cur = [], None
        for p, x in enumerate(L):
            if not (isinstance(x, Tok) and x.op('+')):
                continue
            a, b = unit_left(L, p - 1), unit_right(L, p + 1)
            if a is None or b is None:
                cur = None
                continue
            if cur is not None and cur['end'] == p:
                cur['plus'].append(p)
                cur['units'].append((p + 1, b))
            else:
                cur = {'plus': [p], 'units': [(a, p), (p + 1, b)]}
                chains.append(cur)
            cur['end'] = b
        for c in chains:
            if any(self.stringy(L[a:b]) for a, b in c['units']):
                for p in c['plus']:
                    L[p] = Tok('op', '||', L[p].sp)

    # --- FOR XML PATH('') string aggregation
    def p_forxml(self, L):
        i = 0
        while i < len(L):
            x = L[i]
            if isinstance(x, G):
                self.p_forxml(x)
                k = find_kw(x, 'FOR')
                if x and isinstance(x[0], Tok) and x[0].is_('SELECT') and k > 0 and k + 1 < len(x) and \
                        isinstance(x[k + 1], Tok) and x[k + 1].is_('XML'):
                    typed = find_kw(x, 'TYPE', start=k) > 0
                    f = find_kw(x, 'FROM')
                    f = f if 0 < f < k else k
                    s = 1
                    pre = []
                    while s < f and isinstance(x[s], Tok) and x[s].is_('DISTINCT', 'ALL', 'TOP'):
                        n = 2 if x[s].is_('TOP') else 1
                        pre += x[s:s + n]
                        s += n
                    parts = []
                    for it in split_commas(x[s:f]):
                        if len(it) > 2 and isinstance(it[-2], Tok) and it[-2].is_('AS'):
                            it = it[:-2]
                        if parts:
                            parts.append(Tok('op', '||'))
                        parts += it
                    inner = mkG([Tok('id', 'SELECT', False)] + pre + parts + [Tok('id', 'AS'), Tok('id', '__x')] + x[f:k])
                    agg = [Tok('id', '__x', False)] if typed else [Tok('id', 'TSQL_XMLESC', False), mkG([Tok('id', '__x', False)], False)]
                    args = mkG(agg + [Tok('op', ',', False), Tok('str', '')], False)
                    L[i] = mkG([Tok('id', 'SELECT', False), Tok('id', 'group_concat'), args, Tok('id', 'FROM'), inner], x.sp)
                    if i + 3 < len(L) and isinstance(L[i + 1], Tok) and L[i + 1].op('.') and \
                            isinstance(L[i + 2], Tok) and L[i + 2].u == 'VALUE' and isinstance(L[i + 3], G):
                        del L[i + 1:i + 4]
            i += 1

    # --- TOP n -> LIMIT n, table hints, functions, literals
    def p_top(self, L):
        for x in L:
            if isinstance(x, G):
                self.p_top(x)
        i = 0
        while i < len(L):
            x = L[i]
            if isinstance(x, Tok) and x.is_('WITH') and i + 1 < len(L) and isinstance(L[i + 1], G) and L[i + 1] and \
                    all(isinstance(y, G) or y.op(',') or y.u in ('NOLOCK', 'READUNCOMMITTED', 'ROWLOCK', 'UPDLOCK',
                        'HOLDLOCK', 'TABLOCK', 'TABLOCKX', 'NOWAIT', 'READPAST', 'XLOCK', 'PAGLOCK', 'INDEX',
                        'READCOMMITTED', 'REPEATABLEREAD', 'SERIALIZABLE', 'FORCESEEK', 'NOEXPAND') for y in L[i + 1]):
                del L[i:i + 2]
                continue
            if isinstance(x, G) and len(x) == 1 and isinstance(x[0], Tok) and x[0].is_('NOLOCK') and i:
                del L[i]
                continue
            if isinstance(x, Tok) and x.is_('OPTION') and i + 1 < len(L) and isinstance(L[i + 1], G):
                del L[i:i + 2]
                continue
            if isinstance(x, Tok) and x.is_('SELECT'):
                j = i + 1
                if j < len(L) and isinstance(L[j], Tok) and L[j].is_('DISTINCT', 'ALL'):
                    j += 1
                if j + 1 < len(L) and isinstance(L[j], Tok) and L[j].is_('TOP'):
                    lim = L[j + 1]
                    k = j + 2
                    pct = k < len(L) and isinstance(L[k], Tok) and L[k].is_('PERCENT')
                    k += pct
                    if k + 1 < len(L) and isinstance(L[k], Tok) and L[k].is_('WITH') and L[k + 1].is_('TIES'):
                        k += 2
                    del L[j:k]
                    e = find_kw(L, 'UNION', 'EXCEPT', 'INTERSECT', start=i)
                    e = len(L) if e < 0 else e
                    if not pct:
                        lt = [Tok('id', 'LIMIT'), lim]
                        lim.sp = True
                        if e == len(L):
                            L[e:e] = lt
                        else:
                            g = G(L[i:e] + lt)
                            L[i:e] = [Tok('id', 'SELECT'), Tok('op', '*'), Tok('id', 'FROM'), g]
            i += 1

    def p_funcs(self, L):
        for x in L:
            if isinstance(x, G):
                self.p_funcs(x)
        i = 0
        while i < len(L):
            x = L[i]
            if isinstance(x, Tok):
                if x.k == 'var' and x.t.startswith('@@'):
                    L[i] = Tok('var', '@__' + x.t[2:].lower(), x.sp)
                elif x.is_('CURRENT_TIMESTAMP'):
                    g = G()
                    g.sp = False
                    L[i:i + 1] = [Tok('id', 'GETDATE', x.sp), g]
                elif x.op('!<'):
                    L[i] = Tok('op', '>=', x.sp)
                elif x.op('!>'):
                    L[i] = Tok('op', '<=', x.sp)
                elif is_call(L, i):
                    f, g = x.u, L[i + 1]
                    if f == 'ISNULL':
                        x.t = 'IFNULL'
                    elif f in ('LEFT', 'RIGHT'):
                        x.t = 'TSQL_' + f
                    elif f == 'COUNT_BIG':
                        x.t = 'COUNT'
                    elif f == 'STRING_AGG':
                        x.t = 'group_concat'
                        if i + 3 < len(L) and isinstance(L[i + 2], Tok) and L[i + 2].is_('WITHIN'):
                            del L[i + 2:i + 4]
                    elif f in ('SCOPE_IDENTITY', 'IDENT_CURRENT'):
                        L[i:i + 2] = [Tok('var', '@__identity', x.sp)]
                    elif f in ('DATEDIFF', 'DATEADD', 'DATEPART', 'DATENAME', 'DATEDIFF_BIG') and g and \
                            isinstance(g[0], Tok) and g[0].k in ('id', 'qid'):
                        g[0] = Tok('str', g[0].t, g[0].sp)
                    elif f in ('CAST', 'TRY_CAST'):
                        k = max((j for j, y in enumerate(g) if isinstance(y, Tok) and y.is_('AS')), default=-1)
                        if k > 0:
                            t = type_from_items(g[k + 1:])
                            x.t = 'TSQL_CONVERT' if f == 'CAST' else 'TSQL_TRYCONVERT'
                            g[:] = [Tok('str', t.sql(), False), Tok('op', ',', False)] + g[:k]
                    elif f in ('CONVERT', 'TRY_CONVERT'):
                        c = next((j for j, y in enumerate(g) if isinstance(y, Tok) and y.op(',')), -1)
                        if c > 0:
                            t = type_from_items(g[:c])
                            x.t = 'TSQL_CONVERT' if f == 'CONVERT' else 'TSQL_TRYCONVERT'
                            g[:c] = [Tok('str', t.sql(), False)]
            i += 1

    def p_literals(self, L):
        for x in L:
            if isinstance(x, G):
                self.p_literals(x)
        for i, x in enumerate(L):
            if isinstance(x, Tok) and x.k == 'str' and _LIT_DT.match(x.t):
                try:
                    L[i] = Tok('str', fmt_dt(parse_dt(x.t)), x.sp)
                except ValueError:
                    pass
        for i, x in enumerate(L):
            if isinstance(x, Tok) and (x.op(*CMP_OPS) or x.is_('BETWEEN')):
                a = unit_left(L, i - 1)
                b = unit_right(L, i + 1)
                if a is None or b is None:
                    continue
                pairs = [(L[a:i], i + 1, b)]
                if x.is_('BETWEEN') and b < len(L) and isinstance(L[b], Tok) and L[b].is_('AND'):
                    c = unit_right(L, b + 1)
                    if c is not None:
                        pairs.append((L[a:i], b + 1, c))
                else:
                    pairs.append((L[i + 1:b], a, i))
                for other, s, e in pairs:
                    if e - s == 1 and isinstance(L[s], Tok) and L[s].k == 'str':
                        t = self.unit_type(other)
                        if t is not None:
                            L[s] = coerce_literal(t, L[s])

    def p_apply(self, L, root):
        for x in L:
            if isinstance(x, G):
                self.p_apply(x, root)
        i = 0
        while i < len(L):
            x = L[i]
            if isinstance(x, Tok) and x.is_('OUTER', 'CROSS') and i + 2 < len(L) and L[i + 1].is_('APPLY') and \
                    isinstance(L[i + 2], G):
                j = i + 3
                if j < len(L) and isinstance(L[j], Tok) and L[j].is_('AS'):
                    j += 1
                alias = L[j].t.upper() if j < len(L) and isinstance(L[j], Tok) and L[j].isname else None
                ap = self.applies.get(alias)
                if ap:
                    j += 2 if j + 1 < len(L) and isinstance(L[j + 1], G) else 1
                    del L[i:j]
                    self.subst_apply(root, alias, ap)
                    continue
            i += 1

    def subst_apply(self, L, alias, ap):
        g, cols, _ = ap
        items = select_items(list(g)) or []
        i = 0
        while i < len(L):
            x = L[i]
            if isinstance(x, G):
                self.subst_apply(x, alias, ap)
            elif x.isname and ((x.t.upper() == alias and i + 2 < len(L) and isinstance(L[i + 1], Tok) and
                                L[i + 1].op('.') and isinstance(L[i + 2], Tok) and L[i + 2].t.upper() in cols) or
                               (x.t.upper() in cols and not (i and isinstance(L[i - 1], Tok) and L[i - 1].op('.') or
                                                             L[i - 1].is_('AS')) and
                                not (i + 1 < len(L) and (isinstance(L[i + 1], G) or L[i + 1].op('.'))) and
                                col_type(self.scope, None, x.t) is None)):
                n = 3 if x.t.upper() == alias and i + 2 < len(L) and isinstance(L[i + 1], Tok) and L[i + 1].op('.') else 1
                expr = items[cols[L[i + n - 1].t.upper()]][0]
                s = 1
                while s < len(g) and isinstance(g[s], Tok) and g[s].is_('DISTINCT', 'ALL', 'TOP'):
                    s += 2 if g[s].is_('TOP') else 1
                f = find_kw(g, 'FROM')
                f = len(g) if f < 0 else f
                L[i:i + n] = [mkG(deep(list(g[:s]) + list(expr) + list(g[f:])), x.sp)]
            i += 1

    # --- T-SQL name scopes: ON sees only the tables joined so far; ORDER BY name matches an output column
    def p_qualify(self, L):
        for x in L:
            if isinstance(x, G):
                self.p_qualify(x)
        f = find_kw(L, 'FROM')
        if f < 0:
            return
        stop = ('WHERE', 'GROUP', 'ORDER', 'HAVING', 'UNION', 'EXCEPT', 'INTERSECT', 'FOR', 'OPTION', 'LIMIT')
        joins = ('JOIN', 'INNER', 'LEFT', 'RIGHT', 'FULL', 'CROSS', 'OUTER', 'APPLY')
        end = next((k for k in range(f + 1, len(L)) if isinstance(L[k], Tok) and L[k].is_(*stop)), len(L))
        visible, ons, i = [], [], f + 1
        while i < end:
            x = L[i]
            if isinstance(x, G) or (x.isname and x.u not in joins + ('ON',)):
                i += 1
                if i < end and isinstance(L[i], Tok) and L[i].is_('AS'):
                    i += 1
                alias = None
                if i < end and isinstance(L[i], Tok) and L[i].isname and L[i].u not in joins + ('ON',):
                    alias = L[i].t
                    i += 1
                table = x.t.upper() if isinstance(x, Tok) else None
                visible.append((alias or (x.t if table else None), table))
            elif x.is_('ON'):
                j = i + 1
                while j < end and not (isinstance(L[j], Tok) and (L[j].is_(*joins) or L[j].op(','))):
                    j += 1
                ons.append((i + 1, j, list(visible)))
                i = j
            else:
                i += 1
        for s, e, vis in reversed(ons):
            L[s:e] = self.qualify_in(L[s:e], vis, visible)
        self.p_orderby(L)

    def qualify_in(self, items, vis, alltabs):
        def owners(tabs, name):
            return [ref for ref, t in tabs if ref and t in SCHEMA and SCHEMA[t].col(name)]
        out = []
        for k, y in enumerate(items):
            if isinstance(y, G):
                out.append(y if y and isinstance(y[0], Tok) and y[0].is_('SELECT') else
                           mkG(self.qualify_in(list(y), vis, alltabs), y.sp))
                continue
            if y.isname and not (k and isinstance(items[k - 1], Tok) and items[k - 1].op('.')) and \
                    not (k + 1 < len(items) and (isinstance(items[k + 1], G) or items[k + 1].op('.'))):
                mine = owners(vis, y.t)
                if len(mine) == 1 and len(owners(alltabs, y.t)) > 1:
                    out += [Tok('qid', mine[0], y.sp), Tok('op', '.', False), Tok(y.k, y.t, False)]
                    continue
            out.append(y)
        return out

    def p_orderby(self, L):
        o = find_kw(L, 'ORDER')
        if o < 0 or find_kw(L, 'UNION', 'EXCEPT', 'INTERSECT') >= 0 or o + 1 >= len(L) or not L[o + 1].is_('BY'):
            return
        items = select_items(L[:o]) or []
        names = {al.upper() for e, al, _ in items if al}
        qual = {e[2].t.upper(): e for e, al, _ in items if al is None and len(e) == 3 and is_colref(e)}
        k = o + 2
        while k < len(L):
            y = L[k]
            if isinstance(y, Tok) and y.isname and y.t.upper() in qual and y.t.upper() not in names and \
                    (k + 1 == len(L) or isinstance(L[k + 1], Tok) and (L[k + 1].op(',') or L[k + 1].is_('ASC', 'DESC'))) \
                    and isinstance(L[k - 1], Tok) and (L[k - 1].op(',') or L[k - 1].is_('BY')):
                e = qual[y.t.upper()]
                L[k:k + 1] = [Tok(e[0].k, e[0].t, y.sp), Tok('op', '.', False), Tok(e[2].k, e[2].t, False)]
            k += 1

    def run(self, items):
        L = G(items)
        self.p_qualify(L)
        self.p_concat(L)
        self.p_apply(L, L)
        self.p_forxml(L)
        self.p_top(L)
        self.p_funcs(L)
        self.p_literals(L)
        self.p_unions(L)
        return L

    def p_unions(self, L):
        """'(SELECT ..) UNION (SELECT ..)': SQLite takes the members of a compound select without brackets."""
        for x in L:
            if isinstance(x, G):
                self.p_unions(x)
        compound = lambda y: y is None or isinstance(y, Tok) and y.is_('UNION', 'ALL', 'EXCEPT', 'INTERSECT')
        for i in range(len(L) - 1, -1, -1):
            x, before, after = L[i], L[i - 1] if i else None, L[i + 1] if i + 1 < len(L) else None
            if isinstance(x, G) and x and isinstance(x[0], Tok) and x[0].is_('SELECT') and \
                    compound(before) and compound(after) and (before or after) is not None:
                x[0].sp = True
                L[i:i + 1] = list(x)


def update_from(L):
    """T-SQL 'UPDATE a SET .. FROM T a [INNER] JOIN X ON c .. WHERE w' -> 'UPDATE T AS a SET .. FROM X .. WHERE c AND w'."""
    s, f = find_kw(L, 'SET'), find_kw(L, 'FROM')
    if not 0 < s < f:
        return
    w = find_kw(L, 'WHERE', start=f)
    w = len(L) if w < 0 else w
    fr = L[f + 1:w]
    if not fr or not isinstance(fr[0], Tok) or not fr[0].isname:
        return
    k, alias = 1, None
    if k < len(fr) and isinstance(fr[k], Tok) and fr[k].is_('AS'):
        k += 1
    if k < len(fr) and isinstance(fr[k], Tok) and fr[k].isname and fr[k].u not in NOT_FUNCS | {'INNER', 'LEFT', 'RIGHT', 'FULL', 'CROSS', 'OUTER'}:
        alias = fr[k]
        k += 1
    target = L[1].t.upper()
    if target not in (fr[0].t.upper(), alias.t.upper() if alias else None):
        return
    tables, conds, cur = [], [], None
    j = k
    while j < len(fr):
        x = fr[j]
        if isinstance(x, Tok) and x.is_('INNER'):
            j += 1
            continue
        if isinstance(x, Tok) and x.is_('JOIN'):
            cur = [[], []]
            tables.append(cur[0])
            conds.append(cur[1])
            part = 0
            j += 1
            while j < len(fr) and not (isinstance(fr[j], Tok) and fr[j].is_('INNER', 'JOIN', 'LEFT', 'RIGHT', 'FULL', 'CROSS', 'OUTER')):
                if isinstance(fr[j], Tok) and fr[j].is_('ON') and part == 0:
                    part = 1
                else:
                    cur[part].append(fr[j])
                j += 1
            continue
        return          # outer joins and other forms stay as they are
    head = [L[0], Tok('qid', fr[0].t)] + ([Tok('id', 'AS'), alias] if alias else [])
    new = head + L[2:f]
    if tables:
        new.append(Tok('id', 'FROM'))
        for n, t in enumerate(tables):
            new += ([Tok('op', ',', False)] if n else []) + t
    allc = [mkG(c) for c in conds if c] + ([mkG(L[w + 1:])] if w < len(L) else [])
    if allc:
        new.append(Tok('id', 'WHERE'))
        for n, c in enumerate(allc):
            new += ([Tok('id', 'AND')] if n else []) + [c]
    L[:] = new


def deep(items):
    return [mkG(deep(x), x.sp) if isinstance(x, G) else Tok(x.k, x.t, x.sp) for x in items]


def find_applies(L, out=None):
    """OUTER/CROSS APPLY (SELECT ..) alias [(cols)] anywhere in L: {alias: (group, {column: index})}."""
    out = {} if out is None else out
    for i, x in enumerate(L):
        if isinstance(x, G):
            find_applies(x, out)
        elif x.is_('APPLY') and i + 1 < len(L) and isinstance(L[i + 1], G):
            j = i + 2
            if j < len(L) and isinstance(L[j], Tok) and L[j].is_('AS'):
                j += 1
            if j < len(L) and isinstance(L[j], Tok) and L[j].isname:
                items = select_items(list(L[i + 1])) or []
                names = [a[0].t for a in split_commas(L[j + 1])] if j + 1 < len(L) and isinstance(L[j + 1], G) else \
                    [al or (e[-1].t if is_colref(e) else '') for e, al, _ in items]
                out[L[j].t.upper()] = (L[i + 1], {n.upper(): k for k, n in enumerate(names)}, items)
    return out


def coerce_literal(t, tok):
    try:
        if t.kind in ('dt', 'dt2'):
            return Tok('str', fmt_dt(parse_dt(tok.t)), tok.sp)
        if t.kind == 'date':
            return Tok('str', fmt_dt(parse_dt(tok.t)), tok.sp)
        if t.kind == 'bit' and tok.t.strip().lower() in ('true', 'false'):
            return Tok('num', '1' if tok.t.strip().lower() == 'true' else '0', tok.sp)
    except ValueError:
        pass
    return tok


def select_items(L):
    """Items of the first top-level SELECT list: [(expr, alias, assign_var)], or None if it has a '*'."""
    s = find_kw(L, 'SELECT')
    if s < 0:
        return None
    i = s + 1
    while i < len(L) and isinstance(L[i], Tok) and L[i].is_('DISTINCT', 'ALL', 'TOP', 'PERCENT', 'WITH', 'TIES'):
        i += 2 if L[i].is_('TOP') else 1
    e = i
    stop = ('FROM', 'INTO', 'WHERE', 'GROUP', 'ORDER', 'HAVING', 'UNION', 'EXCEPT', 'INTERSECT', 'FOR', 'OPTION', 'LIMIT')
    while e < len(L) and not (isinstance(L[e], Tok) and L[e].is_(*stop)):
        e += 1
    res = []
    for it in split_commas(L[i:e]):
        if not it:
            return None
        last = it[-1]
        if isinstance(last, Tok) and last.op('*'):
            return None
        if len(it) > 2 and isinstance(it[0], Tok) and it[0].k == 'var' and isinstance(it[1], Tok) and it[1].op('='):
            res.append((it[2:], None, it[0].t[1:]))
        elif len(it) > 2 and isinstance(it[0], Tok) and it[0].k in ('id', 'qid', 'str') and isinstance(it[1], Tok) \
                and it[1].op('=') and not it[0].u in NOT_FUNCS:
            res.append((it[2:], it[0].t, None))
        elif len(it) > 2 and isinstance(it[-2], Tok) and it[-2].is_('AS'):
            res.append((it[:-2], last.t, None))
        elif len(it) > 1 and isinstance(last, Tok) and (last.k in ('qid', 'str') or last.k == 'id' and last.u not in
                                                        NOT_FUNCS | {'NULL'}) and \
                not (isinstance(it[-2], Tok) and (it[-2].k == 'op' or it[-2].u in NOT_FUNCS | {'CASE'})):
            res.append((it[:-1], last.t, None))
        else:
            res.append((it, None, None))
    return res


def is_colref(U):
    return (len(U) == 1 and isinstance(U[0], Tok) and U[0].isname) or \
        (len(U) == 3 and all(isinstance(x, Tok) for x in U) and U[0].isname and U[1].op('.') and U[2].isname)


def parse_columns_def(items, sess):
    """Column and table elements of CREATE TABLE (...): (cols, pk names, unique lists)."""
    cols, pk, uniques = [], [], []
    for el in split_commas(items):
        if not el:
            continue
        i = 0
        if isinstance(el[0], Tok) and el[0].is_('CONSTRAINT'):
            i = 2
        h = el[i] if i < len(el) else None
        if isinstance(h, Tok) and h.is_('PRIMARY', 'UNIQUE'):
            g = next((x for x in el[i:] if isinstance(x, G)), G())
            names = [a[0].t for a in split_commas(g) if a]
            (pk.extend if h.is_('PRIMARY') else uniques.append)(names)
            continue
        if isinstance(h, Tok) and h.is_('FOREIGN', 'CHECK', 'INDEX', 'PERIOD'):
            continue
        name = el[0].t
        if len(el) > 2 and isinstance(el[1], Tok) and el[1].is_('AS'):
            e = find_kw(el, 'PERSISTED')
            expr = el[2:e if e > 0 else len(el)]
            cols.append(Col(name, TT('NVARCHAR', -1), computed=emit(Rewriter(sess, expr).run(expr))))
            continue
        j = 2 if len(el) > 2 and isinstance(el[2], G) else 2 if len(el) > 2 and isinstance(el[2], Tok) and el[2].is_('PRECISION') else 1
        tt = type_from_items(el[1:j + 1] if j == 2 else el[1:2])
        i = j + 1 if j == 2 else 2
        c = Col(name, tt)
        while i < len(el):
            x = el[i]
            if isinstance(x, Tok) and x.is_('IDENTITY'):
                c.ident = True
                if i + 1 < len(el) and isinstance(el[i + 1], G):
                    a = split_commas(el[i + 1])
                    try:
                        c.seed = int(emit(a[0]).replace(' ', ''))
                    except ValueError:
                        pass
                    i += 1
            elif isinstance(x, Tok) and x.is_('NOT') and i + 1 < len(el) and el[i + 1].is_('NULL'):
                c.nullable = False
                i += 1
            elif isinstance(x, Tok) and x.is_('CONSTRAINT', 'COLLATE'):
                i += 1
            elif isinstance(x, Tok) and x.is_('DEFAULT'):
                e = unit_right(el, i + 1) or i + 2
                expr = el[i + 1:e]
                c.dflt_t = emit(expr)
                c.dflt_s = emit(Rewriter(sess, expr).run(expr))
                i = e - 1
            elif isinstance(x, Tok) and x.is_('PRIMARY'):
                c.pk = True
            elif isinstance(x, Tok) and x.is_('UNIQUE'):
                uniques.append([name])
            elif isinstance(x, Tok) and x.is_('REFERENCES'):
                i += 2
            i += 1
        if c.ident or c.pk:
            c.nullable = False
        cols.append(c)
    for c in cols:
        if c.name.upper() in [p.upper() for p in pk]:
            c.pk = True
            c.nullable = False
    return cols, uniques


# ----------------------------------------------------------------------------- session (one per connection)
class CIDict(dict):
    def __setitem__(self, k, v):
        dict.__setitem__(self, k.upper(), v)

    def __getitem__(self, k):
        return dict.__getitem__(self, k.upper())

    def __contains__(self, k):
        return dict.__contains__(self, k.upper())

    def get(self, k, d=None):
        return dict.get(self, k.upper(), d)


class Abort(Exception):
    pass


class ReturnSignal(Exception):
    pass


def open_db(path, sess=None):
    conn = sqlite3.connect(path, timeout=30, isolation_level=None, detect_types=sqlite3.PARSE_DECLTYPES,
                           check_same_thread=False)
    conn.execute('PRAGMA busy_timeout=30000')
    conn.execute('PRAGMA synchronous=OFF')     # a stand-in: speed over durability
    register_functions(conn, sess)
    return conn


def map_error(e):
    m = str(e)
    if 'user-defined function raised exception' in m and getattr(_tl, 'err', None):
        return TSQLError(245, _tl.err)
    r = re.search(r'no such table: (?:\w+\.)?(.+)', m)
    if r:
        return TSQLError(208, "Invalid object name '%s'." % r.group(1), True)
    r = re.search(r'no such column: (.+)', m)
    if r:
        return TSQLError(207, "Invalid column name '%s'." % r.group(1).split('.')[-1], True)
    r = re.search(r'(?:has no column named|no such function:) (.+)', m)
    if r:
        return TSQLError(207 if 'column' in m else 195, ("Invalid column name '%s'." if 'column' in m else
                                                          "'%s' is not a recognized built-in function name.") % r.group(1), True)
    r = re.search(r'UNIQUE constraint failed: (\w+)\.', m)
    if r:
        return TSQLError(2627, "Violation of PRIMARY KEY constraint 'PK_%s'. Cannot insert duplicate key in object "
                               "'dbo.%s'." % (r.group(1), r.group(1)))
    r = re.search(r'NOT NULL constraint failed: (\w+)\.(\w+)', m)
    if r:
        return TSQLError(515, "Cannot insert the value NULL into column '%s', table '%s'; column does not allow "
                              "nulls. INSERT fails." % (r.group(2), r.group(1)))
    r = re.search(r'near "(.*?)": syntax error', m)
    if r:
        return TSQLError(102, "Incorrect syntax near '%s'." % r.group(1), True)
    r = re.search(r'binding parameter :?(\w+)', m)
    if r:
        return TSQLError(137, 'Must declare the scalar variable "@%s".' % r.group(1), True)
    if 'database is locked' in m:
        return TSQLError(1222, 'Lock request time out period exceeded.')
    return TSQLError(50000, m)


KNOWN_DBS = set()


class Session:
    _spids = iter(range(51, 10 ** 6))

    def __init__(self, db='master', user='sa', app='', host=''):
        self.db, self.user, self.app, self.host = db or 'master', user, app, host
        self.spid = next(Session._spids)
        self.conn = open_db(DB_PATH, self)
        if self.db.upper() not in KNOWN_DBS:
            self.conn.execute('INSERT OR IGNORE INTO __tsql_databases VALUES (?, 5)', (self.db,))
            KNOWN_DBS.add(self.db.upper())
        self.nocount = self.fmtonly = self.browse = False
        self.identity = None
        self.rowcount = 0
        self.tx = 0
        self.txdesc = 0
        self.savepoints = set()
        self.vars = CIDict()
        self.params = CIDict()
        self.dmy = False
        self.last_error = None
        self.attn = False

    def close(self):
        try:
            if self.tx:
                self.conn.execute('ROLLBACK')
            self.conn.close()
        except sqlite3.Error:
            pass

    def reset(self):
        if self.tx:
            try:
                self.conn.execute('ROLLBACK')
            except sqlite3.Error:
                pass
            self.tx = 0
        self.nocount = self.fmtonly = self.dmy = False
        self.identity = None

    def lookup_var(self, name):
        return self.vars.get(name) or self.params.get(name)

    def binds(self):
        d = CIDict()
        for k, (t, v) in self.params.items():
            d[k] = v
        for k, (t, v) in self.vars.items():
            d[k] = v
        d['__rowcount'] = self.rowcount
        d['__identity'] = self.identity
        d['__trancount'] = self.tx
        d['__error'] = self.last_error[0] if self.last_error else 0
        d['__version'] = VERSION_TEXT
        d['__spid'] = self.spid
        d['__servername'] = SERVER_NAME
        d['__servicename'] = 'MSSQLSERVER'
        d['__language'] = 'us_english'
        d['__datefirst'] = 7
        d['__textsize'] = 2147483647
        d['__max_precision'] = 38
        d['__fetch_status'] = -1
        d['__nestlevel'] = 0
        d['__lock_timeout'] = -1
        d['__options'] = 5496
        d['__microsoftversion'] = 234882024
        d['__dbts'] = b'\x00' * 8
        d['__procid'] = 0
        d['__connections'] = 1
        return d

    def sql(self, text, binds=None):
        if LOG_SQL:
            print('[%d] %s' % (self.spid, text), file=sys.stderr)
        cur = self.conn.cursor()
        cur.execute(text, self.binds() if binds is None else binds)
        return cur

    # --- batches
    def batch(self, text, params=None):
        """Runs a T-SQL batch; returns result items ('rows'|'count'|'env'|'error', ...)."""
        self.params = params or CIDict()
        self.vars = CIDict()
        out = []
        if LOG_SQL:
            print('[%d] batch: %s' % (self.spid, text), file=sys.stderr)
        try:
            nodes, _ = parse_stmts(norm_names(tokenize(text)))
            self.run_nodes(nodes, out)
        except TSQLError as e:
            out.append(('error', e))
        except (Abort, ReturnSignal):
            pass
        return out

    def run_nodes(self, nodes, out):
        for n in nodes:
            self.run_node(n, out)

    def run_node(self, n, out):
        kind = n[0]
        if kind == 'block':
            self.run_nodes(n[1], out)
        elif kind in ('if', 'while'):
            guard = 0
            while True:
                c = self.guard(lambda: self.eval_cond(n[1]), out)
                if kind == 'if':
                    if c:
                        self.run_node(n[2], out)
                    elif n[3] is not None:
                        self.run_node(n[3], out)
                    return
                if not c or guard > 100000:
                    return
                guard += 1
                self.run_node(n[2], out)
        elif kind == 'try':
            sub = []
            try:
                self.run_nodes(n[1], sub)
            except Abort:
                pass
            errs = [x for x in sub if x[0] == 'error']
            out.extend(x for x in sub if x[0] != 'error')
            if errs:
                self.run_nodes(n[2], out)
        else:
            self.guard(lambda: self.exec_simple(n[1], out), out)

    def guard(self, fn, out):
        if self.attn:
            raise Abort()
        try:
            return fn()
        except TSQLError as e:
            err = e
        except sqlite3.Error as e:
            if self.attn:
                raise Abort()
            err = map_error(e)
        except (Abort, ReturnSignal):
            raise
        except (ValueError, TypeError, OverflowError, ArithmeticError, KeyError, IndexError) as e:
            if LOG_SQL:
                traceback.print_exc()
            err = TSQLError(245, str(e) or e.__class__.__name__)
        self.last_error = (err.number, err.msg)
        out.append(('error', err))
        if err.abort:
            raise Abort()
        return None

    def eval_cond(self, toks):
        L = tree(toks)
        rw = Rewriter(self, L)
        return bool(self.sql('SELECT CASE WHEN (%s) THEN 1 ELSE 0 END' % emit(rw.run(L))).fetchone()[0])

    def eval_expr(self, toks):
        L = tree(toks)
        rw = Rewriter(self, L)
        hint = rw.hint(list(L))
        v = self.sql('SELECT ' + emit(rw.run(L))).fetchone()[0]
        return v, hint

    # --- statements
    def exec_simple(self, toks, out):
        u = toks[0].u
        w2 = toks[1].u if len(toks) > 1 else ''
        if u == 'WITH' and find_kw(tree(toks), 'INSERT', 'UPDATE', 'DELETE') > 0:
            return self.exec_dml(toks, out)
        if u in ('SELECT', 'WITH') or (u == '' and toks[0].op('(')):
            return self.exec_select(toks, out)
        if u in ('INSERT', 'UPDATE', 'DELETE'):
            return self.exec_dml(toks, out)
        if u == 'SET':
            return self.exec_set(toks)
        if u == 'DECLARE':
            return self.exec_declare(toks)
        if u == 'BEGIN' and w2 in ('TRAN', 'TRANSACTION', 'DISTRIBUTED'):
            return self.tm_begin(out)
        if u == 'COMMIT':
            return self.tm_commit(out)
        if u == 'ROLLBACK':
            name = toks[2].t if len(toks) > 2 else None
            return self.tm_rollback(out, name)
        if u == 'SAVE':
            return self.tm_save(toks[-1].t if len(toks) > 2 else 'sp')
        if u in ('CREATE', 'DROP', 'ALTER', 'TRUNCATE'):
            return self.exec_ddl(toks, out)
        if u == 'USE':
            self.db = toks[1].t
            self.conn.execute('INSERT OR IGNORE INTO __tsql_databases VALUES (?, 6)', (self.db,))
            out.append(('env', env_change(1, self.db, 'master')))
            return
        if u in ('EXEC', 'EXECUTE'):
            name = toks[1].t if len(toks) > 1 else ''
            if re.sub(r'(?i)^sys_', '', name).lower() in ('sp_addextendedproperty', 'sp_updateextendedproperty', 'sp_dropextendedproperty',
                                'sp_dbcmptlevel', 'sp_fulltext_database', 'sp_configure', 'sp_executesql_noop'):
                return
            if toks[1].k == 'var' or name.lower() == 'sp_executesql' or isinstance(toks[1], Tok) and toks[1].op('('):
                raise TSQLError(2812, 'Dynamic SQL through EXEC is not supported by this stand-in.')
            raise TSQLError(2812, "Could not find stored procedure '%s'." % name)
        if u in ('PRINT', 'DBCC', 'GRANT', 'DENY', 'REVOKE', 'CHECKPOINT', 'WAITFOR', 'BREAK', 'CONTINUE'):
            return
        if u == 'RETURN':
            raise ReturnSignal()
        if u in ('RAISERROR', 'THROW'):
            L = tree(toks[1:])
            args = split_commas(L[0] if L and isinstance(L[0], G) else L)
            if u == 'THROW' and len(args) >= 2:
                raise TSQLError(int(emit(args[0])), args[1][0].t if args[1] and args[1][0].k == 'str' else emit(args[1]))
            msg = args[0][0].t if args and args[0] and isinstance(args[0][0], Tok) else 'Error'
            sev = int(emit(args[1])) if len(args) > 1 and emit(args[1]).isdigit() else 16
            if sev <= 10:
                return
            raise TSQLError(50000, msg, cls=sev)
        if u in ('BACKUP', 'RESTORE'):
            return self.exec_backup(toks, out)
        if u == 'MERGE':
            raise TSQLError(156, 'MERGE is not supported by this stand-in.')
        raise TSQLError(156, "Incorrect syntax near the keyword '%s'." % toks[0].t, True)

    def result(self, cur, rows, hints, names, scope, fmt_names=None):
        desc = cur.description
        cols = []
        for ci, d in enumerate(desc):
            vals = [r[ci] for r in rows]
            t = next((v.tt for v in vals if isinstance(v, DV)), None)
            if t is not None and t.base == 'INT' and d[0] and any(
                    (tb := SCHEMA.get(x)) and tb.ident and tb.ident.name.upper() == d[0].upper() and
                    tb.ident.tt.base == 'BIGINT' for x in scope.get('', [])):
                t = TT('BIGINT')
            if t is None and hints is not None and ci < len(hints):
                t = hints[ci]
            if t is None and hints is None:
                t = col_type(scope, None, d[0])
            t = t or infer_type(vals) or TT('NVARCHAR', 4000)
            name = names[ci] if names is not None and ci < len(names) else d[0]
            try:
                conv = [out_value(t, v) for v in vals]
            except (ValueError, TypeError, ArithmeticError):
                plain = [(v.raw if v.tt.kind == 'bin' else v.raw.decode('utf-8', 'replace')) if isinstance(v, DV)
                         else v for v in vals]
                t = infer_type(plain) or TT('NVARCHAR', 4000)
                conv = [out_value(t, v) for v in plain]
            cols.append((name or '', t, conv))
        return ('rows', [(c[0], c[1]) for c in cols], list(zip(*[c[2] for c in cols])) if rows else [], len(rows))

    def exec_select(self, toks, out):
        L = tree(toks)
        items = select_items(L)
        rw = Rewriter(self, L)
        assigns = items and any(a for _, _, a in items)
        hints = names = None
        if items is not None:
            hints = [rw.hint(e) for e, _, _ in items]
            names = [al if al is not None else (e[-1].t if is_colref(e) else '') for e, al, _ in items]
        if assigns:
            s = find_kw(L, 'SELECT')
            i = s + 1
            while i < len(L) and isinstance(L[i], Tok) and L[i].is_('DISTINCT', 'ALL', 'TOP'):
                i += 2 if L[i].is_('TOP') else 1
            e = i
            while e < len(L) and not (isinstance(L[e], Tok) and L[e].is_('FROM', 'WHERE', 'GROUP', 'ORDER', 'HAVING',
                                                                          'UNION', 'OPTION')):
                e += 1
            new = []
            for ex, _, a in items:
                if new:
                    new.append(Tok('op', ','))
                new += ex
            L[i:e] = new
        sqltext = emit(rw.run(L))
        if self.fmtonly:
            sqltext = 'SELECT * FROM (%s) LIMIT 0' % sqltext
        cur = self.sql(sqltext)
        rows = cur.fetchall()
        self.rowcount = len(rows)
        if assigns:
            for r in rows:
                for (ex, _, a), h, v in zip(items, hints, r):
                    self.set_var(a, v, h)
            return
        out.append(self.result(cur, rows, hints, names, rw.scope))
        if self.browse:
            out[-1] = out[-1] + (0xC1, self.browse_info(cur.description, items, rw.scope))

    def browse_info(self, desc, items, scope):
        """Base table / key information of each column (TABNAME and COLINFO tokens, for KeyInfo readers)."""
        tables, info = [], []
        for ci, d in enumerate(desc):
            if items is not None:
                e = items[ci][0] if ci < len(items) else []
                t, c = col_origin(scope, e[0].t if len(e) == 3 else None, e[-1].t) if is_colref(e) else (None, None)
            else:
                t, c = col_origin(scope, None, d[0] or '')
            if t is None:
                info.append((0, 0x04, None, False))
                continue
            if t.name not in tables:
                tables.append(t.name)
            info.append((tables.index(t.name) + 1, (0x08 if c.pk or c.ident else 0) |
                         (0x20 if c.name != d[0] else 0), c.name, c.ident))
        return tables, info

    def exec_backup(self, toks, out):
        """BACKUP DATABASE .. TO DISK = f / RESTORE DATABASE .. FROM DISK = f / RESTORE HEADERONLY: SQLite copies."""
        k = next((i for i, t in enumerate(toks) if t.is_('DISK')), -1)
        p = toks[k + 2] if 0 < k < len(toks) - 2 else None
        path = p.t if p is not None and p.k == 'str' else tstr((self.lookup_var(p.t[1:]) or (None, ''))[1]) if p is not None and p.k == 'var' else ''
        if not path:
            raise TSQLError(3206, 'No entry in sysdevices for backup device. Update sysdevices and rerun statement.')
        if toks[0].u == 'BACKUP':
            dst = sqlite3.connect(path)
            self.conn.backup(dst)
            dst.execute('CREATE TABLE IF NOT EXISTS __tsql_backup (name CLOB, finished CLOB)')
            dst.execute('DELETE FROM __tsql_backup')
            dst.execute('INSERT INTO __tsql_backup VALUES (?, ?)', (toks[2].t if len(toks) > 2 else self.db, fmt_dt(dt.datetime.now())))
            dst.commit()
            dst.close()
            return
        if not os.path.isfile(path):
            raise TSQLError(3201, "Cannot open backup device '%s'. Operating system error 2(The system cannot find the file "
                                  "specified.)." % path)
        src = sqlite3.connect(path)
        try:
            name, finished = src.execute('SELECT name, finished FROM __tsql_backup').fetchone()
        except sqlite3.Error:
            src.close()
            raise TSQLError(3241, "The media family on device '%s' is incorrectly formed. SQL Server cannot process this "
                                  "media family." % path)
        if toks[1].u in ('HEADERONLY', 'FILELISTONLY', 'LABELONLY', 'VERIFYONLY'):
            src.close()
            if toks[1].u == 'VERIFYONLY':
                return
            cols = [('BackupName', TT('NVARCHAR', 128)), ('BackupType', TT('SMALLINT')), ('Position', TT('SMALLINT')),
                    ('ServerName', TT('NVARCHAR', 128)), ('DatabaseName', TT('NVARCHAR', 128)),
                    ('DatabaseVersion', TT('INT')), ('BackupSize', TT('NUMERIC', 20, 0)), ('BackupStartDate', TT('DATETIME')),
                    ('BackupFinishDate', TT('DATETIME')), ('CompatibilityLevel', TT('TINYINT'))]
            when = parse_dt(finished)
            out.append(('rows', cols, [(name + ' - Full Database Backup', 1, 1, SERVER_NAME, name, 869,
                                        D(os.path.getsize(path)), when, when, 140)], 1))
            return
        src.backup(self.conn)
        src.close()
        self.conn.execute('DROP TABLE IF EXISTS __tsql_backup')
        load_meta(self.conn)

    def set_var(self, name, v, hint=None):
        cur = self.vars.get(name)
        if cur is None and name in self.params:
            t = self.params[name][0]
            self.params[name] = (t, conv_value(t, v.raw.decode('utf-8', 'replace') if isinstance(v, DV) else v))
            return
        if cur is None:
            raise TSQLError(137, 'Must declare the scalar variable "@%s".' % name, True)
        t = cur[0]
        if isinstance(v, DV):
            v = v.raw if t.kind == 'bin' else v.raw.decode('utf-8', 'replace')
        self.vars[name] = (t, conv_value(t, v, dmy=self.dmy))

    def exec_dml(self, toks, out):
        L = tree(toks)
        pre = []
        if L[0].is_('WITH'):                    # WITH cte AS (...) INSERT / UPDATE / DELETE
            k = find_kw(L, 'INSERT', 'UPDATE', 'DELETE')
            pre, L = L[:k], mkG(L[k:])
        verb = L[0].u
        curcmd = {'INSERT': 0xC3, 'UPDATE': 0xC5, 'DELETE': 0xC4}[verb]
        i = 1
        top = None
        if i + 1 < len(L) and isinstance(L[i], Tok) and L[i].is_('TOP'):
            top = L[i + 1]
            del L[i:i + 2]
            if i < len(L) and isinstance(L[i], Tok) and L[i].is_('PERCENT'):
                del L[i]
        if (verb == 'INSERT' or verb == 'DELETE' and find_kw(L, 'FROM') < 0) and i < len(L) and isinstance(L[i], Tok) \
                and not L[i].is_('INTO', 'FROM'):
            L.insert(i, Tok('id', 'INTO' if verb == 'INSERT' else 'FROM'))
        if i < len(L) and isinstance(L[i], Tok) and L[i].is_('INTO', 'FROM'):
            i += 1
        target = L[i].t if i < len(L) and isinstance(L[i], Tok) else ''
        tinfo = SCHEMA.get(target.upper())
        # OUTPUT inserted.x / deleted.x -> RETURNING x
        o = find_kw(L, 'OUTPUT')
        returning = None
        if o > 0:
            e = o + 1
            while e < len(L) and not (isinstance(L[e], Tok) and L[e].is_('VALUES', 'SELECT', 'FROM', 'WHERE', 'DEFAULT')):
                e += 1
            seg, returning, j = L[o + 1:e], [], 0
            while j < len(seg):
                if isinstance(seg[j], Tok) and seg[j].is_('INSERTED', 'DELETED') and j + 1 < len(seg) and \
                        isinstance(seg[j + 1], Tok) and seg[j + 1].op('.'):
                    j += 2
                    continue
                returning.append(seg[j])
                j += 1
            del L[o:e]
        if verb == 'UPDATE':
            s = find_kw(L, 'SET')
            e = find_kw(L, 'FROM', 'WHERE', start=s) if s > 0 else -1
            e = len(L) if e < 0 else e
            j = s + 1
            while 0 < j < e:
                if j + 2 < e and isinstance(L[j], Tok) and L[j].isname and isinstance(L[j + 1], Tok) and L[j + 1].op('.'):
                    L[j + 2].sp = L[j].sp
                    del L[j:j + 2]
                    e -= 2
                while j < e and not (isinstance(L[j], Tok) and L[j].op(',')):
                    j += 1
                j += 1
        if verb == 'UPDATE':
            update_from(L)
        f = find_kw(L, 'FROM', start=2)
        if verb == 'DELETE' and not L[1].is_('FROM') and f > 1:
            # T-SQL 'DELETE x FROM <tables> WHERE c' -> 'DELETE FROM T WHERE rowid IN (SELECT x.rowid FROM ...)'
            scope = find_scope(L[f:])
            real = scope.get(L[1].t.upper())
            if real:
                sub = mkG([Tok('id', 'SELECT'), Tok('qid', L[1].t), Tok('op', '.', False), Tok('id', 'rowid', False)] + L[f:])
                L[:] = [L[0], Tok('id', 'FROM'), Tok('qid', SCHEMA[real].name if real in SCHEMA else real),
                        Tok('id', 'WHERE'), Tok('id', 'rowid'), Tok('id', 'IN'), sub]
            else:
                sub = mkG([Tok('id', 'SELECT'), Tok('num', '1')] + L[f:])
                L[:] = [L[0], Tok('id', 'FROM'), L[1], Tok('id', 'WHERE'), Tok('id', 'EXISTS'), sub]
            target = L[2].t
        if top is not None:
            w = find_kw(L, 'WHERE')
            cond = L[w + 1:] if w > 0 else []
            if w > 0:
                del L[w:]
            sub = G([Tok('id', 'SELECT'), Tok('id', 'rowid'), Tok('id', 'FROM'), Tok('qid', target)] +
                    ([Tok('id', 'WHERE')] + cond if cond else []) + [Tok('id', 'LIMIT'), top])
            L += [Tok('id', 'WHERE'), Tok('id', 'rowid'), Tok('id', 'IN'), sub]
        if returning:
            returning[0].sp = True
            L += [Tok('id', 'RETURNING')] + returning
        L = mkG(pre + list(L))
        rw = Rewriter(self, L)
        hints = None
        if returning:
            items = select_items([Tok('id', 'SELECT')] + returning)
            hints = [rw.hint(e) for e, _, _ in items] if items else None
        sqltext = emit(rw.run(L))
        if self.fmtonly:
            return
        cur = self.sql(sqltext)
        rows = cur.fetchall() if cur.description else None
        count = len(rows) if rows is not None else max(cur.rowcount, 0)
        if verb == 'INSERT' and count and tinfo and tinfo.ident:
            self.identity = cur.lastrowid
        self.rowcount = count
        if rows is not None:
            out.append(self.result(cur, rows, hints, None, rw.scope))
            out[-1] = ('rows', out[-1][1], out[-1][2], count, curcmd)
        else:
            out.append(('count', curcmd, count, self.nocount))

    def exec_set(self, toks):
        if len(toks) > 1 and toks[1].k == 'var':
            name = toks[1].t[1:]
            k = 2
            opx = None
            if k < len(toks) and toks[k].k == 'op' and toks[k].t in '+-*/%|&^' and k + 1 < len(toks) and toks[k + 1].op('='):
                opx = toks[k]
                k += 1
            if k >= len(toks) or not toks[k].op('='):
                raise TSQLError(102, "Incorrect syntax near '%s'." % toks[1].t, True)
            expr = toks[k + 1:]
            if opx is not None:
                expr = [toks[1], opx, Tok('op', '(')] + expr + [Tok('op', ')')]
            v, h = self.eval_expr(expr)
            self.set_var(name, v, h)
            return
        words = [t.u for t in toks[1:]]
        on = words[-1] == 'ON' if words else False
        if 'NOCOUNT' in words:
            self.nocount = on
        elif 'FMTONLY' in words:
            self.fmtonly = on
        elif 'NO_BROWSETABLE' in words:
            self.browse = on
        elif words and words[0] == 'DATEFORMAT':
            self.dmy = toks[2].t.lower().startswith('d')

    def exec_declare(self, toks):
        L = tree(toks[1:])
        for d in split_commas(L):
            if not d or not isinstance(d[0], Tok) or d[0].k != 'var':
                raise TSQLError(102, 'Incorrect syntax near DECLARE.', True)
            j = 1
            if j < len(d) and isinstance(d[j], Tok) and d[j].is_('AS'):
                j += 1
            if j < len(d) and isinstance(d[j], Tok) and d[j].is_('TABLE', 'CURSOR'):
                raise TSQLError(50000, 'Table variables and cursors are not supported by this stand-in.')
            e = j + 1 + (1 if j + 1 < len(d) and isinstance(d[j + 1], G) else 0)
            t = type_from_items(d[j:e])
            self.vars[d[0].t[1:]] = (t, None)
            if e < len(d) and isinstance(d[e], Tok) and d[e].op('='):
                v, h = self.eval_expr(flat(d[e + 1:]))
                self.set_var(d[0].t[1:], v, h)

    # --- transactions
    def tm_begin(self, out, level=None):
        if self.tx == 0:
            self.conn.execute('BEGIN IMMEDIATE')
            Session.txcount = getattr(Session, 'txcount', 0) + 1
            self.txdesc = Session.txcount
            out.append(('env', env_change(8, struct.pack('<Q', self.txdesc), b'')))
        self.tx += 1

    def tm_commit(self, out):
        if self.tx == 0:
            raise TSQLError(3902, 'The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.')
        self.tx -= 1
        if self.tx == 0:
            try:
                self.conn.execute('COMMIT')
            except sqlite3.OperationalError as e:
                if 'no transaction' not in str(e):
                    raise
            self.savepoints.clear()
            out.append(('env', env_change(9, b'', struct.pack('<Q', self.txdesc))))

    def tm_rollback(self, out, name=None):
        if name and name.upper() in self.savepoints:
            self.conn.execute('ROLLBACK TO ' + q(name.upper()))
            return
        if self.tx == 0:
            raise TSQLError(3903, 'The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.')
        self.tx = 0
        self.savepoints.clear()
        try:
            self.conn.execute('ROLLBACK')
        except sqlite3.OperationalError:
            pass
        out.append(('env', env_change(10, b'', struct.pack('<Q', self.txdesc))))

    def tm_save(self, name):
        if self.tx == 0:
            raise TSQLError(628, 'Cannot issue SAVE TRANSACTION when there is no active transaction.')
        self.conn.execute('SAVEPOINT ' + q(name.upper()))
        self.savepoints.add(name.upper())

    # --- DDL
    def exec_ddl(self, toks, out):
        L = tree(toks)
        u = L[0].u
        w = [x.u if isinstance(x, Tok) else '' for x in L]
        with SCHEMA_LOCK:
            if u == 'TRUNCATE':
                name = L[2].t
                self.sql('DELETE FROM ' + q(name))
                if self.conn.execute("SELECT 1 FROM sqlite_master WHERE name='sqlite_sequence'").fetchall():
                    self.conn.execute('DELETE FROM sqlite_sequence WHERE name=?', (name,))
                return
            if u == 'CREATE' and w[1] == 'TABLE':
                name = L[2].t
                g = next((x for x in L[3:] if isinstance(x, G)), None)
                if g is None:
                    raise TSQLError(102, "Incorrect syntax near '%s'." % name, True)
                cols, uniques = parse_columns_def(g, self)
                t = Table(name, cols)
                if name.startswith('#'):
                    raise TSQLError(50000, 'Temporary tables are not supported by this stand-in.')
                create_table(self.conn, t)
                for k, un in enumerate(uniques):
                    self.conn.execute('CREATE UNIQUE INDEX %s ON %s (%s)' % (q('UQ_%s_%d' % (name, k)), q(name),
                                                                            ', '.join(q(c) for c in un)))
                return
            if u == 'CREATE' and ('INDEX' in w[:5]):
                k = w.index('INDEX')
                on = find_kw(L, 'ON')
                tname = L[on + 1].t
                cols = [a[0].t for a in split_commas(L[on + 2]) if a]
                self.conn.execute('CREATE %sINDEX IF NOT EXISTS %s ON %s (%s)' % (
                    'UNIQUE ' if 'UNIQUE' in w[:k] else '', q(tname + '_' + L[k + 1].t), q(tname),
                    ', '.join(q(c) for c in cols)))
                return
            if u == 'CREATE' and w[1] == 'VIEW':
                a = find_kw(L, 'AS')
                body = L[a + 1:]
                self.conn.execute('CREATE VIEW %s AS %s' % (q(L[2].t), emit(Rewriter(self, body).run(body))))
                VIEWS.add(L[2].t.upper())
                return
            if u == 'CREATE' and w[1] in ('DATABASE', 'SCHEMA', 'LOGIN', 'USER', 'STATISTICS'):
                return
            if u == 'DROP' and w[1] in ('TABLE', 'VIEW'):
                k = 4 if w[2] == 'IF' else 2
                for part in split_commas(L[k:]):
                    name = part[0].t
                    exists = name.upper() in (SCHEMA if w[1] == 'TABLE' else VIEWS)
                    if not exists:
                        if k == 4:
                            continue
                        raise TSQLError(3701, "Cannot drop the %s '%s', because it does not exist or you do not "
                                              "have permission." % (w[1].lower(), name))
                    self.conn.execute('DROP %s %s' % (w[1], q(name)))
                    if w[1] == 'TABLE':
                        self.conn.execute('DELETE FROM __tsql_columns WHERE tbl=?', (name,))
                        SCHEMA.pop(name.upper(), None)
                    else:
                        VIEWS.discard(name.upper())
                return
            if u == 'DROP' and w[1] == 'INDEX':
                k = 4 if w[2] == 'IF' else 2
                on = find_kw(L, 'ON')
                if on > 0:
                    iname = L[on + 1].t + '_' + L[k].t
                elif k + 2 < len(L) and isinstance(L[k + 1], Tok) and L[k + 1].op('.'):
                    iname = L[k].t + '_' + L[k + 2].t
                else:
                    iname = L[k].t
                self.conn.execute('DROP INDEX IF EXISTS ' + q(iname))
                return
            if u == 'DROP' and w[1] in ('DATABASE', 'PROCEDURE', 'PROC', 'FUNCTION', 'TRIGGER', 'STATISTICS', 'SCHEMA'):
                return
            if u == 'ALTER' and w[1] == 'TABLE':
                return self.alter_table(L)
            if u == 'ALTER':
                return
        raise TSQLError(156, "Incorrect syntax near the keyword '%s'." % L[0].t, True)

    def alter_table(self, L):
        name = L[2].t
        t = SCHEMA.get(name.upper())
        if t is None:
            raise TSQLError(4902, "Cannot find the object \"%s\" because it does not exist or you do not have "
                                  "permissions." % name)
        w = [x.u if isinstance(x, Tok) else '' for x in L]
        i = 3
        if w[i] == 'WITH':
            i += 2
        old = {c.name.upper() for c in t.cols}
        cols = list(t.cols)
        changed = False
        if w[i] == 'ADD':
            rest = L[i + 1:]
            for el in split_commas(rest):
                ew = [x.u if isinstance(x, Tok) else '' for x in el]
                j = 2 if ew and ew[0] == 'CONSTRAINT' else 0
                if j < len(ew) and ew[j] == 'DEFAULT':
                    e = unit_right(el, j + 1) or j + 2
                    f = find_kw(el, 'FOR')
                    c = t.col(el[f + 1].t)
                    if c:
                        c.dflt_t = emit(el[j + 1:e])
                        c.dflt_s = emit(Rewriter(self, el[j + 1:e]).run(el[j + 1:e]))
                        changed = True
                elif j < len(ew) and ew[j] in ('PRIMARY', 'UNIQUE'):
                    g = next((x for x in el if isinstance(x, G)), G())
                    names = [a[0].t for a in split_commas(g) if a]
                    if ew[j] == 'PRIMARY':
                        for c in cols:
                            if c.name.upper() in [n.upper() for n in names]:
                                c.pk, c.nullable, changed = True, False, True
                    else:
                        self.conn.execute('CREATE UNIQUE INDEX IF NOT EXISTS %s ON %s (%s)' % (
                            q('UQ_%s_%s' % (name, '_'.join(names))), q(name), ', '.join(q(n) for n in names)))
                        continue
                elif j < len(ew) and ew[j] in ('FOREIGN', 'CHECK'):
                    continue
                else:
                    new, _ = parse_columns_def(el, self)
                    for c in new:
                        if t.col(c.name):
                            raise TSQLError(2705, 'Column names in each table must be unique. Column name \'%s\' '
                                                  'in table \'%s\' is specified more than once.' % (c.name, name))
                        if not c.nullable and c.dflt_s is None and not c.ident and \
                                self.conn.execute('SELECT 1 FROM %s LIMIT 1' % q(name)).fetchall():
                            raise TSQLError(4901, 'ALTER TABLE only allows columns to be added that can contain '
                                                  'nulls, or have a DEFAULT definition specified.')
                        cols.append(c)
                        changed = True
        elif w[i] == 'DROP':
            j = i + 1
            if w[j] == 'COLUMN':
                j += 1
                if w[j] == 'IF':
                    j += 2
                drop = [el[0].t.upper() for el in split_commas(L[j:]) if el]
                for d in drop:
                    if not t.col(d) and w[j - 1] != 'EXISTS':
                        raise TSQLError(4924, "ALTER TABLE DROP COLUMN failed because column '%s' does not exist "
                                              "in table '%s'." % (d, name))
                cols = [c for c in cols if c.name.upper() not in drop]
                changed = True
            else:
                return
        elif w[i] == 'ALTER' and w[i + 1] == 'COLUMN':
            el = L[i + 2:]
            new, _ = parse_columns_def(el, self)
            c = t.col(new[0].name)
            if c is None:
                raise TSQLError(4924, "Column '%s' does not exist in table '%s'." % (new[0].name, name))
            c.tt, c.nullable = new[0].tt, new[0].nullable
            changed = True
        else:
            return
        if changed:
            rebuild_table(self.conn, Table(t.name, cols), old)


# ----------------------------------------------------------------------------- TDS encoding
COLLATION = b'\x09\x04\xd0\x00\x34'


def b_varchar(s):
    b = s.encode('utf-16-le')
    return bytes([len(b) // 2]) + b


def us_varchar(s):
    b = s.encode('utf-16-le')
    return struct.pack('<H', len(b) // 2) + b


def env_change(typ, new, old):
    if isinstance(new, str):
        body = bytes([typ]) + b_varchar(new) + b_varchar(old)
    else:
        body = bytes([typ, len(new)]) + new + bytes([len(old)]) + old
    return b'\xe3' + struct.pack('<H', len(body)) + body


def tok_done(tok, status, curcmd, count):
    return struct.pack('<BHHQ', tok, status, curcmd, count)


def tok_error(e, tok=0xAA):
    body = struct.pack('<iBB', e.number, 1, e.cls) + us_varchar(e.msg[:4000]) + b_varchar(SERVER_NAME) + \
        b_varchar('') + struct.pack('<i', 1)
    return bytes([tok]) + struct.pack('<H', len(body)) + body


def col_typeinfo(t, big):
    k = t.kind
    if k == 'int':
        return b'\x26' + bytes([INT_SIZES[t.base]])
    if k == 'bit':
        return b'\x68\x01'
    if k == 'float':
        return b'\x6d' + bytes([4 if t.base == 'REAL' else 8])
    if k == 'dec':
        return b'\x6a\x11' + bytes([38, t.b if t.b is not None else 4])
    if k == 'dt':
        return b'\x6f\x08'
    if k == 'dt2':
        return b'\x2a\x07'
    if k == 'date':
        return b'\x28'
    if k == 'time':
        return b'\x29\x07'
    if k == 'guid':
        return b'\x24\x10'
    if k == 'bin':
        return b'\xa5' + struct.pack('<H', 0xFFFF if big else 8000)
    return b'\xe7' + struct.pack('<H', 0xFFFF if big else 8000) + COLLATION


def _time7(d):
    return ((d.hour * 3600 + d.minute * 60 + d.second) * 10 ** 7 + d.microsecond * 10).to_bytes(5, 'little')


def _date3(d):
    return (d.toordinal() - 1).to_bytes(3, 'little')


def enc_value(t, big, v):
    k = t.kind
    if k in ('str', 'bin'):
        if v is None:
            return b'\xff' * (8 if big else 2)
        b = v if k == 'bin' else v.encode('utf-16-le')
        if big:
            return struct.pack('<Q', len(b)) + (struct.pack('<I', len(b)) + b if b else b'') + b'\x00\x00\x00\x00'
        return struct.pack('<H', len(b)) + b
    if v is None:
        return b'\x00'
    if k == 'int':
        n = INT_SIZES[t.base]
        return bytes([n]) + int(v).to_bytes(n, 'little', signed=n != 1)
    if k == 'bit':
        return b'\x01' + (b'\x01' if v else b'\x00')
    if k == 'float':
        return b'\x04' + struct.pack('<f', v) if t.base == 'REAL' else b'\x08' + struct.pack('<d', v)
    if k == 'dec':
        scale = t.b if t.b is not None else 4
        mag = int(abs(v).scaleb(scale).to_integral_value(rounding=decimal.ROUND_HALF_UP))
        return b'\x11' + (b'\x01' if v >= 0 else b'\x00') + mag.to_bytes(16, 'little')
    if k == 'dt':
        days = (v.date() - EPOCH1900.date()).days
        ticks = round((v.hour * 3600 + v.minute * 60 + v.second + v.microsecond / 1e6) * 300)
        if ticks >= 25920000:
            days, ticks = days + 1, ticks - 25920000
        return b'\x08' + struct.pack('<iI', days, ticks)
    if k == 'dt2':
        return b'\x08' + _time7(v) + _date3(v.date())
    if k == 'date':
        return b'\x03' + _date3(v)
    if k == 'time':
        return b'\x05' + _time7(v)
    if k == 'guid':
        return b'\x10' + v.bytes_le
    raise ValueError(k)


def enc_rows(item):
    cols, rows = item[1], item[2]
    big = []
    for ci, (name, t) in enumerate(cols):
        lim = 4000 if t.kind == 'str' else 8000
        big.append(t.kind in ('str', 'bin') and (t.a == -1 or t.base in ('TEXT', 'NTEXT', 'IMAGE', 'XML') or
                                                 any(r[ci] is not None and len(r[ci]) > lim for r in rows)))
    browse = item[5] if len(item) > 5 else None
    out = [b'\x81', struct.pack('<H', len(cols))]
    for k, ((name, t), bg) in enumerate(zip(cols, big)):
        flags = 0x10 if browse and browse[1][k][3] else 0x09
        out.append(struct.pack('<IH', 0, flags) + col_typeinfo(t, bg) + b_varchar(name[:128]))
    if browse and browse[0]:
        body = b''.join(b'\x01' + us_varchar(tn) for tn in browse[0])
        out.append(b'\xa4' + struct.pack('<H', len(body)) + body)
        body = b''.join(bytes([k + 1, tn, st]) + (b_varchar(cn) if st & 0x20 else b'')
                        for k, (tn, st, cn, _) in enumerate(browse[1]))
        out.append(b'\xa5' + struct.pack('<H', len(body)) + body)
    for r in rows:
        out.append(b'\xd1')
        for (name, t), bg, v in zip(cols, big, r):
            out.append(enc_value(t, bg, v))
    return b''.join(out)


def enc_results(items, rpc=False, final=True):
    """Token stream for a batch / RPC result: rows, counts, env changes, errors, DONE tokens."""
    out = []
    done_tok = 0xFF if rpc else 0xFD
    dones = []
    failed = False
    for it in items:
        if it[0] == 'env':
            out.append(it[1])
        elif it[0] == 'rows':
            out.append(enc_rows(it))
            dones.append(len(out))
            out.append([0x10, it[4] if len(it) > 4 else 0xC1, it[3]])
        elif it[0] == 'count':
            dones.append(len(out))
            out.append([0 if it[3] else 0x10, it[1], it[2]])
        elif it[0] == 'error':
            failed = True
            out.append(tok_error(it[1]))
            dones.append(len(out))
            out.append([0x02, 0xC1, 0])
    for k, idx in enumerate(dones):
        st, cmd, cnt = out[idx]
        last = (k == len(dones) - 1) and not rpc
        out[idx] = tok_done(done_tok, st | (0 if last else 0x01), cmd, cnt)
    if rpc:
        out.append(b'\x79' + struct.pack('<i', 0))
        out.append(tok_done(0xFE, (0x02 if failed else 0) | (0 if final else 0x01), 0, 0))
    elif not dones or dones[-1] != len(out) - 1:
        out.append(tok_done(0xFD, 0x02 if failed else 0, 0, 0))
    return b''.join(out)


# ----------------------------------------------------------------------------- TDS decoding (RPC parameters)
class Reader:
    def __init__(self, data, pos=0):
        self.d, self.p = data, pos

    def take(self, n):
        b = self.d[self.p:self.p + n]
        if len(b) < n:
            raise ValueError('truncated packet')
        self.p += n
        return b

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack('<H', self.take(2))[0]

    def u32(self):
        return struct.unpack('<I', self.take(4))[0]

    def bvarchar(self):
        return self.take(self.u8() * 2).decode('utf-16-le')

    def plp(self):
        total = struct.unpack('<Q', self.take(8))[0]
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        parts = []
        while True:
            n = self.u32()
            if n == 0:
                break
            parts.append(self.take(n))
        return b''.join(parts)


FIXED = {0x1F: ('NULL', 0), 0x30: ('TINYINT', 1), 0x32: ('BIT', 1), 0x34: ('SMALLINT', 2), 0x38: ('INT', 4),
         0x3A: ('SMALLDATETIME', 4), 0x3B: ('REAL', 4), 0x3C: ('MONEY', 8), 0x3D: ('DATETIME', 8),
         0x3E: ('FLOAT', 8), 0x7A: ('SMALLMONEY', 4), 0x7F: ('BIGINT', 8)}


def read_typeinfo(r):
    typ = r.u8()
    ti = {'type': typ}
    if typ in FIXED:
        ti['len'] = FIXED[typ][1]
    elif typ in (0x24, 0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x2F, 0x27, 0x2D, 0x25):
        ti['len'] = r.u8()
    elif typ in (0x37, 0x3F, 0x6A, 0x6C):
        ti['len'], ti['prec'], ti['scale'] = r.u8(), r.u8(), r.u8()
    elif typ == 0x28:
        pass
    elif typ in (0x29, 0x2A, 0x2B):
        ti['scale'] = r.u8()
    elif typ in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF):
        ti['len'] = r.u16()
        if typ in (0xA7, 0xAF, 0xE7, 0xEF):
            r.take(5)
    elif typ in (0x22, 0x23, 0x63):
        ti['len'] = r.u32()
        if typ != 0x22:
            r.take(5)
    elif typ == 0xF1:
        if r.u8():
            r.bvarchar()
            r.bvarchar()
            r.take(r.u16() * 2)
        ti['len'] = 0xFFFF
    else:
        raise TSQLError(8009, 'The incoming RPC parameter type 0x%02X is not supported by this stand-in.' % typ, True)
    return ti


def ti_tt(ti):
    typ, n = ti['type'], ti.get('len')
    if typ in FIXED:
        return TT(FIXED[typ][0]) if typ != 0x1F else TT('INT')
    if typ == 0x26:
        return TT({1: 'TINYINT', 2: 'SMALLINT', 4: 'INT', 8: 'BIGINT'}.get(n, 'INT'))
    if typ == 0x68:
        return TT('BIT')
    if typ == 0x6D:
        return TT('REAL' if n == 4 else 'FLOAT')
    if typ == 0x6E:
        return TT('SMALLMONEY' if n == 4 else 'MONEY')
    if typ == 0x6F:
        return TT('SMALLDATETIME' if n == 4 else 'DATETIME')
    if typ in (0x37, 0x3F, 0x6A, 0x6C):
        return TT('DECIMAL', ti['prec'], ti['scale'])
    if typ == 0x28:
        return TT('DATE')
    if typ == 0x29:
        return TT('TIME', ti['scale'])
    if typ in (0x2A, 0x2B):
        return TT('DATETIME2', ti['scale'])
    if typ == 0x24:
        return TT('UNIQUEIDENTIFIER')
    if typ in (0xA5, 0xAD, 0x2D, 0x25, 0x22):
        return TT('VARBINARY', -1 if n in (0xFFFF, None) or typ == 0x22 else n)
    if typ in (0xA7, 0xAF, 0x2F, 0x27, 0x23):
        return TT('VARCHAR', -1 if n == 0xFFFF or typ == 0x23 else n)
    return TT('NVARCHAR', -1 if n == 0xFFFF or typ == 0x63 else max(1, (n or 2) // 2))


def _scaled_time(b, scale):
    return dt.timedelta(microseconds=int.from_bytes(b, 'little') * 10 ** 6 // 10 ** scale)


def read_value(r, ti):
    """A parameter value as the Python value to bind (int, float, str, bytes or None)."""
    typ = ti['type']
    if typ in FIXED:
        n = FIXED[typ][1]
        b = r.take(n)
    elif typ in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF, 0xF1):
        if ti['len'] == 0xFFFF:
            b = r.plp()
        else:
            n = r.u16()
            b = None if n == 0xFFFF else r.take(n)
    elif typ in (0x22, 0x23, 0x63):
        n = r.u32()
        b = None if n == 0xFFFFFFFF else r.take(n)
    else:
        n = r.u8()
        b = r.take(n) if n else None
        if typ in (0x2F, 0x27, 0x2D, 0x25) and n == 0:
            b = b''
    if b is None or typ == 0x1F:
        return None
    if typ in (0x26, 0x30, 0x34, 0x38, 0x7F):
        return int.from_bytes(b, 'little', signed=len(b) > 1)
    if typ in (0x68, 0x32):
        return 1 if b[0] else 0
    if typ in (0x6D, 0x3B, 0x3E):
        return struct.unpack('<f' if len(b) == 4 else '<d', b)[0]
    if typ in (0x6E, 0x3C, 0x7A):
        if len(b) == 4:
            v = struct.unpack('<i', b)[0]
        else:
            hi, lo = struct.unpack('<iI', b)
            v = (hi << 32) | lo
        return float(D(v) / 10000)
    if typ in (0x37, 0x3F, 0x6A, 0x6C):
        v = D(int.from_bytes(b[1:], 'little')).scaleb(-ti['scale'])
        v = v if b[0] else -v
        return int(v) if ti['scale'] == 0 else float(v)
    if typ in (0x6F, 0x3A, 0x3D):
        if len(b) == 4:
            days, mins = struct.unpack('<HH', b)
            return fmt_dt(EPOCH1900 + dt.timedelta(days=days, minutes=mins))
        days, ticks = struct.unpack('<iI', b)
        return fmt_dt(EPOCH1900 + dt.timedelta(days=days, milliseconds=round(ticks * 10 / 3)))
    if typ == 0x28:
        return fmt_dt(dt.datetime.fromordinal(int.from_bytes(b, 'little') + 1))
    if typ == 0x29:
        t = dt.datetime(1900, 1, 1) + _scaled_time(b, ti['scale'])
        return t.strftime('%H:%M:%S.') + '%07d' % (t.microsecond * 10)
    if typ in (0x2A, 0x2B):
        tl = len(b) - 3 - (2 if typ == 0x2B else 0)
        d = dt.datetime.fromordinal(int.from_bytes(b[tl:tl + 3], 'little') + 1) + _scaled_time(b[:tl], ti['scale'])
        if typ == 0x2B:
            d += dt.timedelta(minutes=struct.unpack('<h', b[tl + 3:])[0])
        return fmt_dt(d)
    if typ == 0x24:
        return str(uuid.UUID(bytes_le=b)).upper()
    if typ in (0xA7, 0xAF, 0x2F, 0x27, 0x23):
        return b.decode('cp1252', 'replace')
    if typ in (0xE7, 0xEF, 0x63, 0xF1):
        return b.decode('utf-16-le', 'replace')
    return bytes(b)


def all_headers(data):
    if len(data) >= 4:
        n = struct.unpack('<I', data[:4])[0]
        if 4 <= n <= len(data) and (n == 4 or n >= 18):
            return n
    return 0


PROCS = {1: 'sp_cursor', 2: 'sp_cursoropen', 3: 'sp_cursorprepare', 4: 'sp_cursorexecute', 5: 'sp_cursorprepexec',
         6: 'sp_cursorunprepare', 7: 'sp_cursorfetch', 8: 'sp_cursoroption', 9: 'sp_cursorclose',
         10: 'sp_executesql', 11: 'sp_prepare', 12: 'sp_execute', 13: 'sp_prepexec', 14: 'sp_prepexecrpc',
         15: 'sp_unprepare'}


# ----------------------------------------------------------------------------- connection handler
class TDSHandler(socketserver.BaseRequestHandler):
    def setup(self):
        self.packet_size = 4096
        self.sess = None
        self.request.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)

    def recv_exact(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                raise EOFError()
            buf += chunk
        return buf

    def read_message(self):
        data, first_status, typ = b'', None, None
        while True:
            h = self.recv_exact(8)
            t, status, length = h[0], h[1], struct.unpack('>H', h[2:4])[0]
            if typ is None:
                typ, first_status = t, status
            data += self.recv_exact(length - 8)
            if status & 0x01:
                return typ, first_status, data

    def send(self, payload, typ=0x04):
        size = max(self.packet_size - 8, 512)
        pid = 1
        spid = self.sess.spid if self.sess else 0
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        out = []
        for k, c in enumerate(chunks):
            last = k == len(chunks) - 1
            out.append(struct.pack('>BBHHBB', typ, 1 if last else 0, len(c) + 8, spid, pid % 256, 0) + c)
            pid += 1
        self.request.sendall(b''.join(out))

    def handle(self):
        try:
            while True:
                typ, status, data = self.read_message()
                if typ == 0x12:
                    self.prelogin()
                elif typ == 0x10:
                    self.login(data)
                elif typ == 0x06:
                    self.send(tok_done(0xFD, 0x20, 0, 0))
                elif self.sess is None:
                    return
                else:
                    if status & 0x08:
                        self.sess.reset()
                    try:
                        if typ == 0x01:
                            self.sql_batch(data)
                        elif typ == 0x03:
                            self.rpc(data)
                        elif typ == 0x0E:
                            self.tm(data)
                        else:
                            self.send(tok_error(TSQLError(50000, 'Unsupported TDS message type 0x%02X' % typ)) +
                                      tok_done(0xFD, 0x02, 0, 0))
                    except (EOFError, ConnectionError):
                        raise
                    except Exception as e:
                        traceback.print_exc()
                        self.send(tok_error(TSQLError(50000, 'Internal error of the SQL Server stand-in: %s' % e)) +
                                  tok_done(0xFD, 0x02, 0, 0))
        except (EOFError, ConnectionError, OSError):
            pass
        except Exception as e:      # a malformed packet ends this connection only
            print('connection closed: %s: %s' % (e.__class__.__name__, e), file=sys.stderr)
        finally:
            if self.sess:
                self.sess.close()

    def check_attention(self):
        """SQLite progress handler: an ATTENTION packet from the client interrupts the running statement."""
        try:
            if select.select([self.request], [], [], 0)[0] and self.request.recv(1, socket.MSG_PEEK) == b'\x06':
                self.sess.attn = True
                return 1
        except OSError:
            pass
        return 0

    def send_results(self, payload):
        if self.sess.attn:                      # the request was cancelled: read the ATTENTION, acknowledge it
            self.read_message()
            self.sess.attn = False
            payload = tok_done(0xFD, 0x20, 0, 0)
        self.send(payload)

    def prelogin(self):
        opts = [(0x00, b'\x0e\x00\x03\xe8\x00\x00'), (0x01, b'\x02'), (0x02, b'\x00'), (0x03, b''), (0x04, b'\x00')]
        off = 5 * len(opts) + 1
        head, body = b'', b''
        for tag, val in opts:
            head += struct.pack('>BHH', tag, off + len(body), len(val))
            body += val
        self.send(head + b'\xff' + body)

    def login(self, data):
        packet_size = struct.unpack('<I', data[8:12])[0]

        def field(off):
            ib, cch = struct.unpack('<HH', data[off:off + 4])
            return data[ib:ib + cch * 2].decode('utf-16-le', 'replace')
        host, user, app, db = field(36), field(40), field(48), field(68)
        self.sess = Session(db or 'master', user or 'sa', app, host)
        self.sess.conn.set_progress_handler(self.check_attention, 20000)
        if 512 <= packet_size <= 32767:
            self.packet_size = packet_size
        else:
            self.packet_size = 4096
        ack = b'\x01' + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar('Microsoft SQL Server') + bytes([14, 0, 3, 0xe8])
        out = env_change(1, self.sess.db, 'master') + env_change(7, COLLATION, b'') + \
            env_change(2, 'us_english', '') + b'\xad' + struct.pack('<H', len(ack)) + ack + \
            env_change(4, str(self.packet_size), '4096') + tok_done(0xFD, 0, 0, 0)
        self.send(out)

    def sql_batch(self, data):
        text = data[all_headers(data):].decode('utf-16-le', 'replace')
        items = self.sess.batch(text)
        self.send_results(enc_results(items))

    def rpc(self, data):
        r = Reader(data, all_headers(data))
        out = []
        while r.p < len(r.d):
            n = r.u16()
            name = PROCS.get(r.u16(), 'unknown') if n == 0xFFFF else r.take(n * 2).decode('utf-16-le')
            r.u16()
            params = []
            while r.p < len(r.d) and r.d[r.p] not in (0x80, 0xFF, 0xFE):
                pname = r.bvarchar()
                r.u8()
                ti = read_typeinfo(r)
                params.append((pname, ti_tt(ti), read_value(r, ti)))
            if r.p < len(r.d):
                r.u8()
            pname = name.split('.')[-1].strip('[]').lower()
            if pname == 'sp_executesql' and params:
                ps = CIDict()
                for pn, t, v in params[2:]:
                    ps[pn.lstrip('@')] = (t, v)
                items = self.sess.batch(params[0][2] or '', ps)
            elif pname == 'sp_reset_connection':
                self.sess.reset()
                items = []
            else:
                items = [('error', TSQLError(2812, "Could not find stored procedure '%s'." % name))]
            out.append(items)
        self.send_results(b''.join(enc_results(it, rpc=True, final=k == len(out) - 1) for k, it in enumerate(out)))

    def tm(self, data):
        r = Reader(data, all_headers(data))
        req = r.u16()
        items = []
        try:
            if req == 5:
                r.u8()
                self.sess.tm_begin(items)
            elif req == 7:
                self.sess.tm_commit(items)
                if r.p < len(r.d):
                    r.bvarchar()
                    if r.p < len(r.d) and r.u8() & 1:
                        self.sess.tm_begin(items)
            elif req == 8:
                name = r.bvarchar() if r.p < len(r.d) else ''
                self.sess.tm_rollback(items, name or None)
                if r.p < len(r.d) and r.u8() & 1:
                    self.sess.tm_begin(items)
            elif req == 9:
                self.sess.tm_save(r.bvarchar())
            else:
                raise TSQLError(8525, 'Distributed transactions are not supported by this stand-in.')
        except TSQLError as e:
            items.append(('error', e))
        except sqlite3.Error as e:
            items.append(('error', map_error(e)))
        self.send(enc_results(items))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def browser(port):
    """SQL Server Browser answers (UDP 1434) so that 'host\\instance' names find this port."""
    s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    s.bind(('127.0.0.1', 1434))
    while True:
        data, addr = s.recvfrom(1024)
        if data and data[0] in (2, 3, 4):
            inst = data[1:].split(b'\x00')[0].decode('latin-1') or 'MSSQLSERVER'
            txt = 'ServerName;%s;InstanceName;%s;IsClustered;No;Version;14.0.1000.169;tcp;%d;;' % (SERVER_NAME, inst, port)
            b = txt.encode('latin-1')
            s.sendto(b'\x05' + struct.pack('<H', len(b)) + b, addr)


def load_schema(folder):
    conn = open_db(DB_PATH)
    for s in META_SQL:
        conn.execute(s)
    load_meta(conn)
    files = sorted(glob.glob(os.path.join(folder, '*.sql'))) if folder else []
    sess = Session('master', 'schema', 'schema loader', '')
    errors = 0
    for f in files:
        raw = open(f, 'rb').read()
        if raw.startswith(b'\xff\xfe') or raw.startswith(b'\xfe\xff'):
            text = raw.decode('utf-16')
        else:
            text = raw.decode('utf-8-sig', 'replace')
        for chunk in re.split(r'(?im)^[ \t]*GO[ \t]*(?:--[^\n]*)?$', text):
            if not chunk.strip():
                continue
            for it in sess.batch(chunk):
                if it[0] == 'error':
                    errors += 1
                    print('schema %s: error %d: %s' % (os.path.basename(f), it[1].number, it[1].msg), file=sys.stderr)
    if sess.tx:
        sess.conn.execute('COMMIT')
    sess.close()
    conn.close()
    return len(files), errors


def main():
    global DB_PATH, LOG_SQL
    ap = argparse.ArgumentParser(description='SQL Server stand-in (TDS over SQLite) for this machine.')
    ap.add_argument('--port', type=int, default=14330)
    ap.add_argument('--schema', default=None, help='folder of *.sql T-SQL scripts loaded into a fresh database')
    ap.add_argument('--db', default=None, help='SQLite file (an existing file is used as it is)')
    ap.add_argument('--browser', action='store_true', help='also answer SQL Browser requests on UDP 1434')
    ap.add_argument('--log-sql', action='store_true', help='print each batch to stderr')
    a = ap.parse_args()
    LOG_SQL = a.log_sql
    try:        # bind first: a busy port fails before any database file is made (clients wait in the backlog)
        srv = Server(('127.0.0.1', a.port), TDSHandler)
    except OSError as e:
        sys.exit('cannot listen on 127.0.0.1:%d: %s' % (a.port, e))
    temp = None
    if a.db and os.path.exists(a.db):
        DB_PATH = a.db
        conn = open_db(DB_PATH)
        for s in META_SQL:
            conn.execute(s)
        load_meta(conn)
        conn.close()
        print('using existing database %s' % DB_PATH, file=sys.stderr)
    else:
        if a.db:
            DB_PATH = a.db
        else:
            fd, temp = tempfile.mkstemp(prefix='sqlserver-standin-', suffix='.sqlite')
            os.close(fd)
            os.unlink(temp)
            DB_PATH = temp
        c = sqlite3.connect(DB_PATH)
        c.execute('PRAGMA journal_mode=WAL')
        c.close()
        n, errs = load_schema(a.schema)
        print('loaded %d schema file(s) into %s (%d error(s))' % (n, DB_PATH, errs), file=sys.stderr)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    if a.browser:
        threading.Thread(target=browser, args=(a.port,), daemon=True).start()
    print('SQL Server stand-in listening on 127.0.0.1:%d' % a.port, file=sys.stderr)
    sys.stderr.flush()
    try:
        srv.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        srv.server_close()
        if temp:
            for suffix in ('', '-wal', '-shm'):
                try:
                    os.unlink(temp + suffix)
                except OSError:
                    pass


if __name__ == '__main__':
    main()
