#!/usr/bin/env python3
"""Writes the embedded resources of 037 (Melveto.WCS.Package) whose originals are not in the repository.

- WCS.MultiLang.resx, DORVADEX.MultiLang.resx: empty; the string lookups return null and the callers
  (MultiLang.ml.ml_string and the DORVADEX.MultiLang properties) fall back to the text in the code.
- WCS.Properties.Resources.resx: the two members WCS.Properties.Resources reads, as blank images
  (blank.png, 1x1 transparent; blank.ico, 1x1).
- Icons.txt: the names of the images the code loads from the Icons folder beside the program; the build
  copies blank.png there under each name.
- Forms/<Form>.resx, one per class the designer code opens with new ComponentResourceManager(typeof(X)):
  only the keys the code unboxes into a value type ((Color), (bool), (int), enums, Padding...), each with
  the "not set" value of its type, and the strings the code adds as list items (Items.AddRange(new object[]
  { GetString(...) })) as empty strings (but the alarm levels, ITEM_TEXTS), so that building the form does not fail and the lists keep their
  length (the code sets their texts by index), and for an image collection (ImageStream) the number of
  images the code names, which the DevExpress stand-in fills with blank images; every other key is left out (GetObject/GetString give null,
  ApplyResources leaves the designer defaults).
Run from this folder: python3 make_resources.py
"""
import os, re, struct, zlib, html

HERE = os.path.dirname(os.path.abspath(__file__))
SRC = os.path.join(HERE, '..', 'src')

HEADER = '''<?xml version="1.0" encoding="utf-8"?>
<!-- {comment} -->
<root>
  <resheader name="resmimetype">
    <value>text/microsoft-resx</value>
  </resheader>
  <resheader name="version">
    <value>2.0</value>
  </resheader>
  <resheader name="reader">
    <value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
  <resheader name="writer">
    <value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>
  </resheader>
'''

def write(path, comment, entries):
    with open(path, 'w', encoding='utf-8', newline='\n') as f:
        f.write(HEADER.format(comment=comment))
        for name, typ, value in entries:
            t = f' type="{typ}"' if typ else ''
            f.write(f'  <data name="{html.escape(name)}"{t}>\n    <value>{html.escape(value)}</value>\n  </data>\n')
        f.write('</root>\n')

def png(w, h):
    raw = b''.join(b'\x00' + b'\x00\x00\x00\x00' * w for _ in range(h))
    def chunk(t, d):
        return struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d) & 0xffffffff)
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 6, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))

def ico():
    # one 1x1 32-bit image: BITMAPINFOHEADER (height doubled for the AND mask), 1 pixel, AND mask row
    bmp = struct.pack('<IiiHHIIiiII', 40, 1, 2, 1, 32, 0, 8, 0, 0, 0, 0) + b'\x00\x00\x00\x00' + b'\x00\x00\x00\x00'
    return struct.pack('<HHH', 0, 1, 1) + struct.pack('<BBBBHHII', 1, 1, 0, 0, 1, 32, len(bmp), 22) + bmp

# --- value types the designer code unboxes, with their "not set" value -------------------------
DX = 'DevExpress.Stub'
VALUE_TYPES = {
    'Color': ('System.Drawing.Color, System.Drawing', ''),
    'bool': ('System.Boolean, mscorlib', 'False'),
    'int': ('System.Int32, mscorlib', '0'),
    'Padding': ('System.Windows.Forms.Padding, System.Windows.Forms', '0, 0, 0, 0'),
    'Orientation': ('System.Windows.Forms.Orientation, System.Windows.Forms', 'Horizontal'),
    'FontStyle': ('System.Drawing.FontStyle, System.Drawing', 'Regular'),
    'MaskType': ('DevExpress.XtraEditors.Mask.MaskType, ' + DX, 'None'),
    'ButtonPredefines': ('DevExpress.XtraEditors.Controls.ButtonPredefines, ' + DX, 'Combo'),
    'HorzAlignment': ('DevExpress.Utils.HorzAlignment, ' + DX, 'Default'),
    'FormatType': ('DevExpress.Utils.FormatType, ' + DX, 'None'),
    'DefaultBoolean': ('DevExpress.Utils.DefaultBoolean, ' + DX, 'Default'),
    'ColumnSortOrder': ('DevExpress.Data.ColumnSortOrder, ' + DX, 'None'),
}
REFERENCE_TYPES = {'Font', 'Image', 'Icon', 'Bitmap', 'object', 'string', 'ImageCollectionStreamer'}
# List items whose text the code reads back as a value: the alarm levels (AlarmTypeConfiguration
# selects the item Priority.ToString() and stores Convert.ToInt32(SelectedItem)).
ITEM_TEXTS = {'cboLevel.Properties.Items': '1', 'cboLevel.Properties.Items1': '2',
              'cboLevel.Properties.Items2': '3', 'cboLevel.Properties.Items3': '4'}
# The season lists (ThermostatWidgetConfiguration, ThermostatPopup, MasterValuePopup) show the state
# by index: two empty items cannot be told apart. Their texts as the forms' ml_UpdateControls give them.
SEASON_TEXTS = {'cboSummerWinter.Properties.Items': 'CONDIZIONAMENTO', 'cboSummerWinter.Properties.Items1': 'RISCALDAMENTO'}

def main():
    write(os.path.join(HERE, 'WCS.MultiLang.resx'),
          'WCS.MultiLang: the translations are not in the repository; empty, so ml_string gives the text in the code.', [])
    write(os.path.join(HERE, 'DORVADEX.MultiLang.resx'),
          'DORVADEX.MultiLang: the translations are not in the repository; empty, so each property gives null.', [])
    open(os.path.join(HERE, 'blank.png'), 'wb').write(png(1, 1))
    open(os.path.join(HERE, 'blank.ico'), 'wb').write(ico())
    write(os.path.join(HERE, 'WCS.Properties.Resources.resx'),
          'WCS.Properties.Resources: the members the class reads, as blank placeholders (the original images are not in the repository).',
          [('BE_Details_card', 'System.Resources.ResXFileRef, System.Windows.Forms',
            'blank.png;System.Drawing.Bitmap, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a'),
           ('WCS', 'System.Resources.ResXFileRef, System.Windows.Forms',
            'blank.ico;System.Drawing.Icon, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a')])

    # class name -> namespace
    files = []
    for root, _, names in os.walk(SRC):
        for n in names:
            if n.endswith('.cs'):
                files.append(os.path.join(root, n))
    texts = {f: open(f, encoding='utf-8-sig', errors='replace').read() for f in files}
    namespaces = {}
    for f, t in texts.items():
        for m in re.finditer(r'namespace\s+([\w.]+)', t):
            ns = m.group(1)
            for c in re.finditer(r'\bclass\s+(\w+)', t[m.end():]):
                namespaces.setdefault(c.group(1), ns)
    forms = {}
    crm = re.compile(r'(\w+)\s*=\s*new\s+(?:System\.ComponentModel\.)?ComponentResourceManager\(\s*typeof\s*\(\s*(?:global::)?([\w.]+)\s*\)\s*\)')
    cast = re.compile(r'\(\s*\(?\s*(?:global::)?([\w.]+)\s*\)\s*\(?\s*(\w+)\.GetObject\(\s*"([^"]+)"')
    items = re.compile(r'Items\.AddRange\(\s*new\s+object\[\]\s*\{(.*?)\}\s*\)', re.S)
    getstring = re.compile(r'(\w+)\.GetString\(\s*"([^"]+)"')
    for f, t in texts.items():
        managers = {m.group(1): m.group(2) for m in crm.finditer(t)}
        for var, cls in managers.items():
            short = cls.split('.')[-1]
            full = cls if '.' in cls else namespaces.get(short, 'Melveto.WCS.Package') + '.' + short
            forms.setdefault(full, {})
        for m in cast.finditer(t):
            typ, var, key = m.group(1).split('.')[-1], m.group(2), m.group(3)
            if var not in managers or (typ in REFERENCE_TYPES and typ != 'ImageCollectionStreamer'):
                continue
            cls = managers[var]
            short = cls.split('.')[-1]
            full = cls if '.' in cls else namespaces.get(short, 'Melveto.WCS.Package') + '.' + short
            if typ == 'ImageCollectionStreamer':
                # an image collection: as many blank images as the code names (Images.SetKeyName(i, ...))
                collection = key[:-len('.ImageStream')].split('.')[-1]
                names = [int(i) for i in re.findall(r'\b' + re.escape(collection) + r'\.Images\.SetKeyName\(\s*(\d+)', t)]
                if names:
                    forms[full][key] = ('DevExpress.Utils.ImageCollectionStreamer, ' + DX, str(max(names) + 1))
                continue
            if typ not in VALUE_TYPES:
                raise SystemExit(f'unknown value type {typ} for {key} in {f}')
            forms[full][key] = VALUE_TYPES[typ]
        for block in items.finditer(t):
            for m in getstring.finditer(block.group(1)):
                var, key = m.group(1), m.group(2)
                if var not in managers:
                    continue
                cls = managers[var]
                short = cls.split('.')[-1]
                full = cls if '.' in cls else namespaces.get(short, 'Melveto.WCS.Package') + '.' + short
                forms[full][key] = ('', ITEM_TEXTS.get(key, '') if short == 'AlarmTypeConfiguration' else SEASON_TEXTS.get(key, ''))
    os.makedirs(os.path.join(HERE, 'Forms'), exist_ok=True)
    for full, keys in sorted(forms.items()):
        write(os.path.join(HERE, 'Forms', full + '.resx'),
              f'{full}: the designer resources are not in the repository; only the keys the code unboxes into a value type, each with its "not set" value.',
              [(k, v[0], v[1]) for k, v in sorted(keys.items())])
    print(len(forms), 'form resource files,', sum(len(k) for k in forms.values()), 'keys')

    # Icons.txt: the file names the code loads from the Icons folder beside the program
    # (Image.FromFile(StartupPath + "Icons\\<name>")); the build copies blank.png there under each.
    icons = {}
    for root in (SRC, os.path.join(HERE, '..', '..', '038_MelvetoWCSComponents')):
        for folder, _, names in os.walk(root):
            for n in names:
                if n.endswith('.cs'):
                    t = open(os.path.join(folder, n), encoding='utf-8', errors='replace').read()
                    for m in re.finditer(r'(?:Icons(?:\\\\|\\|/)|"Icons"\s*,\s*")([\w.\-]+\.(?:png|PNG))"', t):
                        # Each spelling the code uses: the names beside the program are case-sensitive here.
                        icons.setdefault((m.group(1).lower(), m.group(1)), m.group(1))
    with open(os.path.join(HERE, 'Icons.txt'), 'w', newline='\n') as f:
        f.write(''.join(n + '\n' for _, n in sorted(icons.items())))
    print(len(icons), 'icons')

if __name__ == '__main__':
    main()
