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
  images the code names, which the DevExpress stand-in fills with blank images; and the layout (class Form):
  a place and a size (or Dock) for each control named in ApplyResources, the form's $this.ClientSize, and a
  text made from the control's name (btnResolveAlarm -> "Resolve Alarm") for the labels, buttons, check
  boxes, radio groups' items, group boxes, tab pages, nav bar groups and bar items whose text the code does
  not set (ml_UpdateControls counts only where the class calls it itself), $this.Text from the class name.
  The layout comes from the designer code's structure: each container's children in the order they were
  made (the reverse of Controls.Add), a label with its field (fields, their units and their labels made in
  batches: in rows; a label whose name holds the names of several fields with them all, on its own row above
  them where it is too long to stand beside them), small controls in rows left to right, wide ones (grids,
  trees, panels, tabs, nav bars)
  on rows of their own or side by side in columns when the form would not fit the screen's height, a lone
  wide child docked to fill its container; the code's own say wins (GroupClientHeight, SplitterPosition, the
  controls it shows and hides, brings to the front, moves or sizes). A container that the code or its docking
  gives a height (a split's first panel at its MinSize where the code places the splitter, and the second one
  with the rest; views sharing a place; a form the code sizes; a nav bar group of fixed height) has its content
  fitted to it: in more columns, long labels beside their fields, text fields narrower, and grids, trees,
  schedulers, memo fields and radio groups the code fills shorter. A container the code gives a height itself
  (pnCISAContainer.Height = 240, less 40 for each row it hides) has those rows at its bottom, each as high as
  the code takes off, with the controls it shows one at a time in one place and the last row docked at the
  bottom, and the rest fitted above them (at one more scale: labels each as wide as their text, small controls
  in the room left in the rows above, rows closer together). Controls the form's load shows itself start
  hidden; a field the code
  hides while it fills a radio group shares that group's place; a label the code fills has a row of its own
  and cuts its text; where the code sets the form's width, small panels dock at the top and the wide one fills
  the rest; a window without control box keeps room for the caption it gets with its text; a maximized window
  may be as wide as the screen; a control the code puts at a group box's top lies at the right end of its
  caption. Every other key is left out (GetObject/GetString give null).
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

# --- the forms' layout ---------------------------------------------------------------------------------
# The designer code takes each control's place, size and text from the form's resources
# (ApplyResources(control, "name")). Those are derived here from the designer code's own structure:
# which control is added to which container, in what order, and what kind each control is.
KINDS = {
    'label': 'LabelControl Label',
    'button': 'SimpleButton Button CheckButton DropDownButton',
    'check': 'CheckEdit CheckBox RadioButton',
    'field': 'TextEdit ButtonEdit ComboBoxEdit LookUpEdit WCSLookUpEdit ImageComboBoxEdit CheckedComboBoxEdit DateEdit '
             'TimeEdit SpinEdit ColorEdit TextBox ComboBox NumericUpDown DateTimePicker TrackBarControl VScrollBar',
    'picture': 'PictureEdit PictureBox',
    'radio': 'RadioGroup',
    'big': 'GridControl TreeList SchedulerControl MemoEdit ListBoxControl ListBox CheckedListBox DateNavigator',
    'box': 'PanelControl Panel GroupControl GroupBox XtraScrollableControl NavBarGroupControlContainer XtraTabPage TabPage',
    'tabs': 'XtraTabControl TabControl',
    'nav': 'NavBarControl',
    'split': 'SplitContainerControl',
    'docked': 'RibbonControl RibbonStatusBar',
    'bardock': 'BarDockControl',
    'item': 'NavBarGroup BarButtonItem BarSubItem BarCheckItem',
}
KIND = {t: k for k, names in KINDS.items() for t in names.split()}
FIELD_WIDTH = {'SpinEdit': 90, 'TimeEdit': 90, 'DateEdit': 120, 'TrackBarControl': 200, 'VScrollBar': 17}
FIELD_HEIGHT = {'TrackBarControl': 45, 'VScrollBar': 100}
BIG_HEIGHT = {'GridControl': 160, 'TreeList': 200, 'SchedulerControl': 200, 'MemoEdit': 50, 'DateNavigator': 180}
# where a container's content does not fit the height it is given, its grids, trees, schedulers and memo
# fields are made shorter, down to BIG_MIN (a date navigator keeps its calendar's height), and its text
# fields narrower, down to FIELD_MIN
SCALES, BIG_MIN, FIELD_MIN = (1, .8, .6, .45, .3), 40, 100
# a container whose height the code gives has one more: its labels each as wide as their text (not in one
# column) and small controls in the room left in the rows above
LOOSE = .2
WIDE = {'big', 'box', 'tabs', 'nav', 'split'}
MARGIN, GAP, CAPTION, NAV_HEADER, COLUMN, LABEL, UNIT = 6, 6, 20, 28, 230, 180, 50
RIBBON, STATUS, FRAME, TITLE = 28, 24, 27, 19  # (FRAME: a window's caption and borders under Mono; TITLE: its caption)
WIDTHS = range(480, 1201, 60)  # (a window stays on a 1600-pixel screen where Mono opens it)
MAXIMIZED = range(480, 1561, 60)  # (a window the designer maximizes opens in the screen's top left corner)
SCREEN_HEIGHT = 940
# forms the code sizes from the main window's size (the tests open them from a 1024x768 one): their client area
MAIN_SIZED = (1024 - 6, 768 - 25)
POINT, SIZE, DOCK = ('System.Drawing.Point, System.Drawing', 'System.Drawing.Size, System.Drawing',
                     'System.Windows.Forms.DockStyle, System.Windows.Forms')
DEFAULT_NAMES = re.compile(r'^(labelControl|label|simpleButton|button|checkEdit|checkButton|groupControl|groupBox|'
                           r'xtraTabPage|tabPage|navBarGroup|barButtonItem|barSubItem|barCheckItem|radioGroup|panelControl)\d*$')

def words(name):
    """The words of a name: btnResolveAlarm -> Resolve Alarm, lblForEnvironment -> Environment,
    labelControl45 -> Label Control 45, DevicesConfiguration -> Devices Configuration."""
    if not DEFAULT_NAMES.match(name):
        name = re.sub(r'^[a-z]+(?=[A-Z_])', '', name)
    parts = re.findall(r'[A-Z]+(?=[A-Z][a-z])|[A-Z]?[a-z]+|[A-Z]+|\d+', name)
    if len(parts) > 1 and parts[0] == 'For':
        parts = parts[1:]
    return ' '.join(p[0].upper() + p[1:] for p in parts)

def text_width(text):
    return 7 * len(text) + 4

def uncast(t):
    """The code without casts ((Control)(object)x, ((Control)x).y) and without this./base."""
    while True:
        u = re.sub(r'(?<=[(,=\s])\((?:[A-Z][\w.]*|object)\)\s*(?=[\w(])', '', t)
        u = re.sub(r'\(\s*((?:this\.|base\.)?\w+)\s*\)(?=\.)', r'\1', u)
        if u == t:
            return re.sub(r'\b(?:this|base)\.', '', t)
        t = u

def block_end(t, i):
    """The end of the block of t that position i is in (just past its closing brace)."""
    depth = 0
    while i < len(t) and depth >= 0:
        depth += {'{': 1, '}': -1}.get(t[i], 0)
        i += 1
    return i

def method_bodies(t, name):
    """The bodies of the methods called name in t."""
    for m in re.finditer(r'\b' + name + r'\s*\([^)]*\)\s*\{', t):
        yield m.start(), block_end(t, m.end())

class Form:
    """One form: its designer code (the methods that build it) and the rest of its class."""
    def __init__(self, short, designer, code):
        self.short = short
        d = uncast(designer)
        self.types, self.children, self.applied = {}, {}, set()
        self.groups, self.container, self.group_height = {}, {}, {}
        self.split = {}
        for m in re.finditer(r'\b(\w+)\s*=\s*new\s+([\w.]+)\s*\(', d):
            self.types.setdefault(m.group(1), m.group(2).split('.')[-1])
        for m in re.finditer(r'(?<![\w.])(?:(\w+(?:\.Panel[12])?)\.)?Controls\.Add\(\s*(\w+)\s*\)', d):
            self.children.setdefault(m.group(1) or '$this', []).append(m.group(2))
        for m in re.finditer(r'(?<![\w.])(?:(\w+)\.)?(Controls|TabPages)\.AddRange\(\s*new[^{]*\{([^}]*)\}', d):
            self.children.setdefault(m.group(1) or '$this', []).extend(re.findall(r'\w+', m.group(3)))
        for m in re.finditer(r'\b(\w+)\.Groups\.AddRange\(\s*new[^{]*\{([^}]*)\}', d):
            self.groups[m.group(1)] = re.findall(r'\w+', m.group(2))
        for m in re.finditer(r'\b(\w+)\.ControlContainer\s*=\s*(\w+)\s*;', d):
            self.container[m.group(1)] = m.group(2)
        for m in re.finditer(r'\b(\w+)\.GroupClientHeight\s*=\s*(\d+)\s*;', d):
            self.group_height[m.group(1)] = int(m.group(2))
        self.expanded = set(re.findall(r'\b(\w+)\.Expanded\s*=\s*true\s*;', d))
        self.pane = set(re.findall(r'\b(\w+)\.PaintStyleKind\s*=\s*[\w.]*NavigationPane', d))
        for m in re.finditer(r'\b(\w+)\.SplitterPosition\s*=\s*(\d+)\s*;', d):
            self.split[m.group(1)] = int(m.group(2))
        self.vertical = set(re.findall(r'\b(\w+)\.Horizontal\s*=\s*false', d))
        # (a window without control box gets its caption, and loses that height, when its text is set after its size)
        self.title = TITLE if re.search(r'(?<![\w.])ControlBox\s*=\s*false', d) else 0
        self.maximized = re.search(r'(?<![\w.])WindowState\s*=\s*[\w.]*Maximized', d)
        self.min_size = {m.group(1): int(m.group(2)) for m in re.finditer(r'\b(\w+)\.Panel1\.MinSize\s*=\s*(\d+)\s*;', d)}
        for m in re.finditer(r'ApplyResources\(\s*(\w+)\s*,\s*"([^"]+)"', d):
            self.applied.add(m.group(1) if m.group(2) != '$this' else '$this')
        # helpers that apply a control's resources under a name given with it: Setup(control, "control")
        for h in re.finditer(r'void\s+(\w+)\s*\(\s*\w+\s+(\w+)\s*,\s*string\s+(\w+)\s*\)\s*\{[^}]*ApplyResources\(\s*\2\s*,\s*\3', d):
            for m in re.finditer(r'\b' + h.group(1) + r'\(\s*(\w+)\s*,\s*"(\w+)"\s*\)', d):
                self.applied.add(m.group(1))
        self.caption_keys = set(re.findall(r'GetString\(\s*"(\w+\.Properties\.Caption)"', d))
        self.caption_keys |= {m.group(1) + '.Properties.Caption' for h in re.finditer(
            r'void\s+(\w+)\s*\(\s*\w+\s+\w+\s*,\s*string\s+(\w+)\s*\)\s*\{[^}]*GetString\(\s*\2\s*\+\s*"\.Properties\.Caption"', d)
            for m in re.finditer(r'\b' + h.group(1) + r'\(\s*(\w+)\s*,\s*"\w+"\s*\)', d)}
        self.radio_items = {}
        for m in re.finditer(r'GetString\(\s*"(\w+)\.Properties\.Items(\d+)"\s*\)', d):
            if self.types.get(m.group(1)) == 'RadioGroup':
                self.radio_items.setdefault(m.group(1), []).append(int(m.group(2)))
        for s, p in self.split.items():
            self.children.setdefault(s, [s + '.Panel1', s + '.Panel2'])
        for s in [c for c in self.children if c.endswith(('.Panel1', '.Panel2'))]:
            self.children.setdefault(s.rsplit('.', 1)[0], [s.rsplit('.', 1)[0] + '.Panel1', s.rsplit('.', 1)[0] + '.Panel2'])
            self.types[s] = 'SplitGroupPanel'
        # The rest of the class: the texts it sets (ml_UpdateControls counts when the class calls it
        # itself, not only on a change of language) and the controls it shows and hides.
        c = uncast(code)
        if not re.search(r'(?<![\w.])ml_UpdateControls\(\s*\)\s*;', c):
            for s, e in sorted(method_bodies(c, 'ml_UpdateControls'), reverse=True):
                c = c[:s] + c[e:]
        self.texts = {}
        for m in re.finditer(r'(?<![\w.])(\w+)\.(?:Text|Caption|Properties\.Caption|Properties\.Items\[\d+\]\.Description)\s*=(?!=|\s*\w+\.GetString\()', c):
            self.texts.setdefault(m.group(1), True)
        if re.search(r'^\s*Text\s*=(?!=|\s*\w+\.GetString\()', c, re.M):
            self.texts['$this'] = True
        self.literals = {}
        for m in re.finditer(r'(?<![\w.])(\w+)\.(?:Text|Caption|Properties\.Caption)\s*=[^=]([^;]*);', uncast(code)):
            self.literals.setdefault(m.group(1), []).extend(re.findall(r'"((?:[^"\\]|\\.)*)"', m.group(2)))
        self.main_sized = re.search(r'(?<![\w.])Size\s*=\s*new\s+[\w.]*Size\(\s*(\w+)\.Width\s*-\s*(\d+)\s*,\s*\1\.Height\s*-\s*(\d+)', c)
        self.headed = set(re.findall(r'(?<![\w.])(\w+)\.Size\s*=\s*new\s+[\w.]*Size\(\s*\1\.Width\s*,\s*\w+\.Height', c))
        # the containers the code fills itself (with controls of its own making)
        self.holders = {p for p, k in re.findall(r'(?<![\w.])(\w+)\.Controls\.Add(?:Range)?\(\s*(?:new[^{]*\{\s*)?(\w+)', c) if k not in self.types}
        # the labels the code fills with data (not with a fixed text): their text can be of any length
        self.filled = {k for k, v in re.findall(r'(?<![\w.])(\w+)\.Text\s*=(?!=)\s*([^;]*);', c)
                       if KIND.get(self.types.get(k)) == 'label' and not re.fullmatch(r'(?:[\w.]*ml_string\(\s*\d+\s*,\s*)?"(?:[^"\\]|\\.)*"\)?|[Ss]tring\.Empty', v.strip())}
        self.moved = set(re.findall(r'(?<![\w.])(\w+)\.(?:Left|Location)\s*=', c))
        # the controls the code sets a given distance left of its container's right edge or of another such control
        self.right = {k: int(d) for k, d in re.findall(r'(?<![\w.])(\w+)\.Left\s*=\s*\w+\.(?:Width|Left)\s*-\s*(\d+)\s*;', c)}
        self.below = dict(re.findall(r'(?<![\w.])(\w+)\.Top\s*=\s*(\w+)\.(?:Top|Bottom)\b', c))
        self.toggled = set(re.findall(r'(?<![\w.])(\w+)\.Visible\s*=', c))
        # the controls the form's load shows itself (Visible = true): hidden until then
        self.hidden = {k for b, e in method_bodies(c, r'\w+_Load') for k in re.findall(r'(?<![\w.])(\w+)\.Visible\s*=\s*true\s*;', c[b:e])}
        # outside the designer code: the form's width the code sets itself, and the splitters it places
        # itself (the first panel can be as small as its MinSize)
        rest = c
        for s, e in sorted(method_bodies(c, 'InitializeComponent'), reverse=True):
            rest = rest[:s] + rest[e:]
        self.code_width = re.search(r'^\s*Width\s*=(?!=)', rest, re.M)
        self.code_split = set(re.findall(r'(?<![\w.])(\w+)\.SplitterPosition\s*=(?!=)', rest))
        # the height the code gives the form itself (Size = new Size(Size.Width, 146))
        heights = re.findall(r'(?<![\w.])Size\s*=\s*new\s+[\w.]*Size\(\s*Size\.Width\s*,\s*(\d+)\s*\)', c)
        self.code_height = min(int(h) for h in heights) if heights else None
        # the radio groups whose items the code adds, and the labels given a row of their own (arrange)
        self.filled_radio = {k for k in re.findall(r'(?<![\w.])(\w+)\.Properties\.Items\.Add\(', c) if KIND.get(self.types.get(k)) == 'radio'}
        self.rowed = set()
        # a field the code hides in the block where it fills a radio group's items: the radio group is
        # shown in its place, so the two share one place
        self.instead = {}
        for m in re.finditer(r'(?<![\w.])(\w+)\.Visible\s*=\s*false\s*;', c):
            r = re.search(r'(?<![\w.])(\w+)\.Properties\.Items\.Add\(', c[m.end():block_end(c, m.end())])
            if r and KIND.get(self.types.get(r.group(1))) == 'radio':
                self.instead[m.group(1)] = r.group(1)
        self.fronted = set(re.findall(r'(?<![\w.])(\w+)\.BringToFront\(\s*\)', c))
        # the nav bar groups the code closes itself (it opens them one at a time)
        self.expanded -= set(re.findall(r'(?<![\w.])(\w+)\.Expanded\s*=\s*false', c))
        # the condition each control is shown on, where the code always gives the same one
        self.condition = {}
        for k, e in re.findall(r'(?<![\w.])(\w+)\.Visible\s*=(?!=)\s*([^;]*);', c):
            e = re.sub(r'\s+', '', e)
            self.condition[k] = e if self.condition.get(k, e) == e else None
        self.parent = {k: p for p, ks in self.children.items() for k in ks}
        # the height the code gives a container itself, where it always gives the same one
        # (pnCISAContainer.Height = 240), and the rows it takes off it where they are hidden
        # (if (!(lblCISACopyIN.Visible) && !(btnCisaOptions.Visible)) { pnCISAContainer.Height -= 40; }): each
        # row holds the controls named and the ones the code shows the same way after each of them, in the
        # same container (the copy row: lblCISACopyIN with the copy's labels and button, or btnCisaOptions
        # with btnCISATimeshift, one at a time)
        sizes = list(re.finditer(r'(?<![\w.])(\w+)\.Height\s*=\s*(\d+)\s*;', rest))
        self.code_heights, self.rows = {}, {}
        for m in sizes:
            if self.kind(m.group(1)) != 'box' or len({h.group(2) for h in sizes if h.group(1) == m.group(1)}) > 1:
                continue
            self.code_heights[m.group(1)] = int(m.group(2))
            body = rest[m.end():block_end(rest, m.end())]
            for cond, d in re.findall(r'if\s*\(([^{]*)\)\s*\{\s*' + m.group(1) + r'\.Height\s*-=\s*(\d+)\s*;', body):
                groups = []
                for k in re.findall(r'(\w+)\.Visible', cond):
                    show = re.search(r'(?<![\w.])' + k + r'\.Visible\s*=\s*(?!false\b)(\S[^;]*);', c)
                    after = c[show.end():block_end(c, show.end())] if show else ''
                    groups.append([k] + [j for j, e in re.findall(r'(?<![\w.])(\w+)\.Visible\s*=\s*([^;]*);', after)
                                         if e == show.group(1) and self.parent.get(j) == self.parent.get(k) and j != k])
                self.rows.setdefault(self.parent.get(groups[0][0]), []).append((int(d), groups))
        # a control the code puts at the top of a group box (btnNewUser.Top and grpUserDetails.Top set to the same
        # value) lies at the right end of the group's caption, not over its text
        tops = {}
        for k, e in re.findall(r'(?<![\w.])(\w+)\.Top\s*=(?!=)\s*([^;]*);', c):
            tops.setdefault(re.sub(r'\s+', '', e), []).append(k)
        self.on_caption = {k: g for ks in tops.values() for g in ks if self.caption_height(g) for k in ks
                           if k != g and self.parent.get(k) == self.parent.get(g) and not self.caption_height(k)}

    def kind(self, n):
        return KIND.get(self.types.get(n, ''), 'box' if n.endswith(('.Panel1', '.Panel2')) else 'other')

    def in_corner(self, n):
        """A picture the code places and shows itself: in its container's top right corner."""
        return n in self.moved and n in self.toggled and self.kind(n) == 'picture'

    def caption_height(self, n):
        """The height of the caption a group box draws above what it holds."""
        return CAPTION if self.types.get(n) in ('GroupControl', 'GroupBox') else 0

    def caption(self, n):
        """The text the control shows: the code's, or one made from its name."""
        return words(n) if n not in self.texts else ''

    def label_width(self, n):
        return max([text_width(t) for t in self.literals.get(n, []) + [self.caption(n)]] + [20])

    def size(self, n):
        """The size of a control that is not wide (and its kind)."""
        k, t = self.kind(n), self.types.get(n)
        if k == 'label':
            return self.label_width(n), 17
        if k == 'button':
            return (self.right[n] - GAP if n in self.right else max(90, self.label_width(n) + 26)), 26
        if k == 'check':
            return self.label_width(n) + 26, 22
        if k == 'field':
            # (narrower where the container's height asks for more label | field pairs side by side)
            return (FIELD_WIDTH[t] if t in FIELD_WIDTH else max(FIELD_MIN, int(160 * self.scale))), FIELD_HEIGHT.get(t, 22)
        if k == 'picture':
            return 32, 32
        if k == 'radio':
            items = len(self.radio_items.get(n, [])) or 3
            # (one whose items the code adds is as high as the room left, as a list)
            h = 22 * items + 4
            return max([180] + [self.label_width(n) + 30]), max(BIG_MIN, int(h * self.scale)) if n in self.filled_radio else h
        if t == 'DateNavigator':
            return 220, 180
        if k == 'box':
            return self.natural(n)
        return 100, 23

    def leaves(self, n):
        return sum(self.leaves(k) if self.children.get(k) else 1 for k in self.visual(n))

    def natural(self, n):
        """The size of a small box (a few small controls): its content on one row; None for another box."""
        key = n, self.scale, self.budget
        if key not in self.naturals:
            self.naturals[key] = self.natural_size(n)
        return self.naturals[key]

    def natural_size(self, n):
        kids = self.visual(n)
        if self.kind(n) != 'box' or n in self.holders or self.types.get(n) in ('XtraTabPage', 'TabPage', 'NavBarGroupControlContainer'):
            return None
        if not kids:
            return (60, 24) if self.types.get(n) in ('Panel', 'PanelControl') else None
        if n in self.headed:
            return max(self.size(k)[0] for k in kids), sum(self.size(k)[1] for k in kids)
        if self.leaves(n) > 8 or any(self.kind(k) in WIDE and not self.natural(k) for k in kids):
            return None
        tmp = {}
        h = self.arrange(n, 2000, tmp)
        top = self.caption_height(n)
        if len(kids) == 1 and self.kind(kids[0]) in WIDE:
            w, kh = self.natural(kids[0])
            return max(w, self.label_width(n) + 12 if top else 0), kh + top
        w = max(p[0][0] + p[1] for k, p in tmp.items() if k in kids) + MARGIN
        return max(w, self.label_width(n) + 12 if top else 0), h

    def visual(self, n):
        """The children of n as they are seen: in the order they were made, the reverse of Controls.Add."""
        return [k for k in reversed(self.children.get(n, [])) if self.kind(k) not in ('docked', 'bardock')]

    def is_column(self, n):
        if n in self.pane:
            return True
        kids = self.visual(n)
        return self.kind(n) == 'box' and len(kids) == 1 and self.is_column(kids[0])

    def arrange(self, n, width, place, want=0):
        """Lays out the children of n in its width (stretching its last wide child when n is to be
        want high); gives the height they take."""
        top = self.caption_height(n)
        kids = self.visual(n)
        if len(kids) == 1 and self.kind(kids[0]) in WIDE:
            place[kids[0]] = ('Fill', width, None)
            return top + self.height(kids[0], width, place, want - top)
        if not kids:
            return max(want, top + (24 if self.types.get(n) in ('Panel', 'PanelControl') else 200))
        if n in self.headed:
            # the code sizes n to the height of the controls at its top: they stand one under the other
            for k in kids:
                place[k] = ('Top', width, self.size(k)[1])
            return max(want, top + sum(self.size(k)[1] for k in kids))
        if self.code_width and all(self.kind(k) == 'box' for k in kids) and [k for k in kids if not self.natural(k)] == kids[-1:]:
            # the code sets the form's width itself: the small panels stand docked at the top and the
            # wide one, made last, fills what they leave
            above = sum(self.size(k)[1] for k in kids[:-1])
            for k in kids[:-1]:
                place[k] = ('Top', width, self.size(k)[1])
                self.arrange(k, width, place)
            place[kids[-1]] = ('Fill', width, None)
            return top + above + self.height(kids[-1], width, place, want - top - above)
        # views the code switches between (shows and hides, or brings to the front) share one place; a
        # picture the code places and shows itself lies in the top right corner (the form's, in its ribbon)
        views = [k for k in kids if (k in self.toggled or k in self.fronted) and self.kind(k) in WIDE
                 or (k in self.fronted or k in self.toggled and k not in self.moved) and self.kind(k) == 'picture']
        views = views if len(views) > 1 else []
        corner = [k for k in kids if self.in_corner(k)]
        columns = [k for k in kids if self.is_column(k)]
        # the rows the code takes off the height it gives (placed below the rest, once that height is fitted)
        code_rows = self.rows.get(n, []) if self.code_fit else []
        kids = [k for k in kids if not any(k in g for _, groups in code_rows for g in groups)]
        want -= sum(d for d, _ in code_rows)
        x0, y0 = MARGIN + (COLUMN + GAP) * len(columns), top + MARGIN
        inner = width - x0 - MARGIN
        # units: a wide control (or the views that share one place), a label with its field, or a small
        # control; empty panels go last. A label goes with the field of the same name (lblCity, txtCity;
        # lblForRoom, lblRoom; a wide one's label goes just before it), else with the field after it.
        # A label whose name's words, past a trailing number, hold those of several fields of other names
        # (that no other label has) goes with them all, its own first: lblEndValidityDateTimeCISA1 with
        # txtEndValidityDateTimeCISA and txtEndValidityTimeCISA.
        units, named, more, grouped = [], {}, {}, set()
        holds = lambda a, b: (lambda it: all(w in it for w in b.split()))(iter(a.split()))
        labelled = [words(k) for k in kids if self.kind(k) == 'label']
        for k in kids:
            if self.kind(k) == 'label' and not DEFAULT_NAMES.match(k) and k not in self.filled:
                free = [f for f in kids if (self.kind(f) not in ('label', 'box') or f in self.filled) and f != k
                        and f not in grouped]
                own = re.sub(r' \d+$', '', words(k))
                held = sorted([f for f in free if self.kind(f) == 'field' and holds(own, words(f))
                               and labelled.count(words(f)) == (words(f) == words(k))], key=lambda f: words(f) != own)
                if len({words(f) for f in held}) == len(held) > 1:
                    named[k], more[k] = held[0], held[1:]
                    grouped.update(held)
                    continue
                ends = lambda a, b: (' ' + a).endswith(' ' + b) or (' ' + b).endswith(' ' + a)
                same = [f for f in free if words(f) == words(k)] or [f for f in free if ends(words(f), words(k))]
                if same:
                    named[k] = same[0]
                    grouped.add(same[0])
        above = {f: k for k, f in named.items() if self.kind(f) in WIDE and not self.natural(f)}
        # where the container's first field comes before its first label, rows the designer made in
        # batches: k fields, their k units (labels the code fills), k labels, one row each:
        # txtA txtB lblUnit1 lblUnit2 labelControl8 labelControl7 -> (labelControl8 txtA lblUnit1) ...
        role = lambda k: ('F' if self.kind(k) == 'field' and k not in grouped else 'U' if k in self.filled
                          else 'L' if self.kind(k) == 'label' and k not in named else '-')
        seq, batch, i = ''.join(role(k) for k in kids), {}, 0
        while re.match(r'[-U]*F', seq) and i < len(kids):
            f, u, l = re.match(r'(F*)(U*)(L*)', seq[i:]).groups()
            n = len(f)
            if n and len(u) in (0, n) and len(l) >= n:
                rows = [(kids[i + n + len(u) + j], kids[i + j], kids[i + n + j] if u else None) for j in range(n)]
                for r in rows:
                    for k in r:
                        batch[k] = rows
                i += n * (2 + bool(u))
            else:
                i += 1
        for k in sorted(kids, key=lambda k: self.kind(k) == 'box' and not self.visual(k) and k not in views):
            if (k in columns or (k in views and k != views[0]) or k in grouped and k not in above or k in above.values()
                    or k in corner or self.instead.get(k) in kids):
                continue
            kind = self.kind(k)
            if k in batch:
                rows = batch[k]
                if not any(len(u) == 3 and u[2] is rows for u in units):
                    units.append(('pair', [c for r in rows for c in r if c], rows))
                continue
            if k in above:
                units.append(('head', [above[k]]))
            if k in views or kind in WIDE and not self.natural(k):
                units.append(('wide', views if k in views else [k]))
            elif k in named:
                units.append(('pair', [k, named[k]] + more.get(k, [])))
            elif kind == 'label' and k in self.filled:
                # a label the code fills with data has a row of its own, and its text is cut at its end
                units.append(('pair', [None, k]))
                self.rowed.add(k)
            elif kind == 'label':
                units.append(('pair', [k]))
            elif units and units[-1][0] == 'pair' and len(units[-1][1]) == 1 and kind != 'box':
                units[-1][1].append(k)
            else:
                units.append(('pair', [None, k]))
        # the controls the code shows and hides come after the others (hiding them leaves no hole)
        units.sort(key=lambda u: any(k in self.toggled for k in u[1]))
        # a control the code puts below another one comes after it
        for u in [u for u in units if any(k in self.below for k in u[1])]:
            k = next(k for k in u[1] if k in self.below)
            anchor = next((v for v in units if self.below[k] in v[1]), None)
            if anchor is not None and anchor is not u:
                units.remove(u)
                units.insert(units.index(anchor) + 1, u)
        # blocks: each wide unit, and each run of small ones (in rows, left to right); below each
        # other, or side by side in columns (each block in the column where it ends highest) when they
        # do not fit the screen's height below each other
        blocks = []
        for u in units:
            if u[0] != 'pair' or not blocks or blocks[-1][0] == 'wide':
                blocks.append(('wide' if u[0] == 'wide' else 'pair', [u]))
            else:
                blocks[-1][1].append(u)
        budget = self.budget
        heights = {}
        def block_height(b, cw):
            if (id(b), cw) not in heights:
                heights[id(b), cw] = block_measure(b, cw)
            return heights[id(b), cw]
        def block_measure(b, cw):
            if b[0] == 'pair':
                return self.flow(b[1], cw, {}, 0, 0)
            return max(self.within(budget - y0, self.measure, v, cw) for v in b[1][0][1])
        def widths(shares):
            return [(inner - GAP * (len(shares) - 1)) * p // sum(shares) for p in shares]
        def stacked(shares):
            """The columns' bottoms, the column of each block, and how much the nav bar groups lack."""
            cws = widths(shares)
            if len(shares) > 1 and (min(cws) < COLUMN or len(blocks) < len(shares)):
                return None
            bottoms, where, lack = [0] * len(shares), [], 0
            for b in blocks:
                c = min(range(len(shares)), key=lambda c: bottoms[c] + block_height(b, cws[c]))
                where.append(c)
                bottoms[c] += block_height(b, cws[c]) + GAP
                if b[0] == 'wide':
                    lack += sum(self.within(budget - y0, self.measure, v, cws[c], True) for v in b[1][0][1])
            return max(bottoms), where, lack
        def score(shares):
            r = stacked(shares)
            if r is None:
                return float('inf'), 0, 0
            return max(0, y0 + r[0] + MARGIN - self.budget), r[2], len(shares)
        # (the fewest columns that fit the height, or come nearest, without cutting a nav bar group of
        # fixed height short)
        shares = min([(1,), (1, 1), (2, 1), (1, 2), (1, 1, 1), (1, 1, 1, 1)], key=score)
        cws, where = widths(shares), stacked(shares)[1]
        stack = [[x0 + sum(cws[:c]) + GAP * c, y0] for c in range(len(shares))]
        placed = []
        for b, c in zip(blocks, where):
            col, cw = stack[c], cws[c]
            if b[0] == 'wide':
                vs = b[1][0][1]
                self.budget = budget - col[1] - MARGIN
                h = max(self.measure(v, cw) for v in vs)
                if len(vs) > 1:
                    # views shown one at a time share one place, no higher than the screen leaves them (each
                    # fitted to it)
                    h = min(h, self.budget)
                for v in vs:
                    if len(vs) > 1:
                        self.fit(v, cw, place, h, self.height)
                    else:
                        self.height(v, cw, place, h)
                    place[v] = ((col[0], col[1]), cw, h)
                self.budget = budget
            else:
                h = self.flow(b[1], cw, place, col[0], col[1])
            placed.append((b, col[1], h, [k for u in b[1] for k in (u[1] if b[0] == 'pair' else []) if k]))
            col[1] += h + GAP
        height = max(c[1] for c in stack) - GAP + MARGIN
        if n in self.holders:
            height = max(height, top + BIG_HEIGHT['GridControl'])
        wide = [i for i, p in enumerate(placed) if p[0][0] == 'wide']
        if len(shares) == 1 and wide and want > height:
            # the last wide child takes the rest of the height; what is below it moves down
            i, delta = wide[-1], want - height
            b, y, h, _ = placed[i]
            for v in b[1][0][1]:
                self.fit(v, cw, place, h + delta, self.height)
                place[v] = (place[v][0], cw, h + delta)
            for _, _, _, ks in placed[i + 1:]:
                for k in ks:
                    (x, y), w, hh = place[k]
                    place[k] = ((x, y + delta), w, hh)
            height = want
        for k in columns:
            height = max(height, want, top + MARGIN + self.measure(k, COLUMN) + MARGIN)
        for k in columns:
            place[k] = ((MARGIN, top + MARGIN), COLUMN, height - top - 2 * MARGIN)
            self.height(k, COLUMN, place, height - top - 2 * MARGIN)
        for k in corner:
            place[k] = ((width - MARGIN - self.size(k)[0], top + MARGIN), self.size(k)[0], self.size(k)[1])
        for k in kids:
            if self.instead.get(k) in place:
                place[k] = (place[self.instead[k]][0],) + self.size(k)
            if self.on_caption.get(k) in place and place[self.on_caption[k]][0] not in ('Fill', 'Top'):
                (x, y), w, _ = place[self.on_caption[k]]
                place[k] = ((x + w - MARGIN - self.size(k)[0], y),) + self.size(k)
        # each row the code takes off is as high as it takes off, below the rest: each group of its controls
        # (shown one at a time) in one place, its labels one under the other at the left (their text cut) and
        # the others beside them; the last row, where it is one control, docked at the bottom (it moves up
        # where a row above it is hidden)
        height = max(height, want) if code_rows else height
        for i, (d, groups) in enumerate(code_rows):
            for g in groups:
                labels = [k for k in g if self.kind(k) == 'label']
                right = sum(self.size(k)[0] + GAP for k in g if k not in labels)
                x = x0 + (inner - right + GAP if labels else 0)
                for j, k in enumerate(labels):
                    place[k] = ((x0, height + j * (d - GAP) // len(labels)), inner - right, (d - GAP) // len(labels))
                    self.rowed.add(k)
                for k in g:
                    if k not in labels:
                        place[k] = ((x, height),) + self.size(k)
                        x += self.size(k)[0] + GAP
            if i == len(code_rows) - 1 and sum(map(len, groups)) == 1:
                place[groups[0][0]] = ('Bottom', width, d - GAP)
            height += d
        return height

    def flow(self, units, inner, place, x0, y):
        """Places small units in rows, left to right, from (x0, y); gives the height they take. A label
        and the field after it side by side (the label's column as wide as the widest such label), or the
        label above its field when the label is long; rows made in batches as one block. Controls the code
        shows on a condition and the ones it shows on the opposite one (!c, or != for ==) take the same place.
        At the loosest scale each label is as wide as its text, a unit goes in the first row above with
        room left for it, and rows lie half as far apart."""
        # (a long label stands above its field, but beside it where the container's height is short)
        limit = LABEL if self.scale == 1 else 2 * LABEL
        loose = self.scale <= LOOSE
        apart = GAP // 2 if loose else GAP
        def shown_on(u):
            cs = {self.condition.get(k) for k in u[1] if k}
            return cs.pop() if len(cs) == 1 else None
        conditions = {shown_on(u) for u in units}
        opposite = lambda c: c.replace('==', '!=') if '==' in c else c.replace('!=', '==') if '!=' in c else '!' + c
        either = [c for c in conditions - {None} if opposite(c) in conditions]
        if either:
            c = either[0]
            h = self.flow([u for u in units if shown_on(u) not in (c, opposite(c))], inner, place, x0, y)
            y2 = y + h + (apart if h else 0)
            return y2 - y + max(self.flow([u for u in units if shown_on(u) == s], inner, place, x0, y2) for s in (c, opposite(c)))
        labels = max([self.size(u[1][0])[0] for u in units if len(u) == 2 and len(u[1]) == 2 and u[1][0]
                      and self.size(u[1][0])[0] <= limit] + [0])
        column = lambda label: self.size(label)[0] if loose else labels
        def rows_size(rows):
            """The label, field and unit columns of a block of rows."""
            return (max(self.size(r[0])[0] for r in rows), max(self.size(r[1])[0] for r in rows),
                    UNIT if any(r[2] for r in rows) else 0, max(self.size(r[1])[1] for r in rows))
        def field_size(k, room):
            if k in self.filled:
                return room, 17
            w, h = self.size(k)
            return (room, self.measure(k, room)) if self.kind(k) == 'box' and w > room else (w, h)
        def several(u):
            """A label with several fields: whether it stands beside them (else on its own row above them), and
            the size of their row."""
            fw = sum(self.size(f)[0] + GAP for f in u[1][1:]) - GAP
            return self.size(u[1][0])[0] + GAP + fw <= inner, fw, max(self.size(f)[1] for f in u[1][1:])
        def unit_size(u):
            if len(u) == 2 and len(u[1]) > 2:
                beside, fw, fh = several(u)
                lw = self.size(u[1][0])[0]
                return (lw + GAP + fw, max(fh, 17)) if beside else (max(lw, fw), 17 + 2 + fh)
            if len(u) == 3:
                lw, fw, uw, rh = rows_size(u[2])
                return lw + GAP + fw + (GAP + uw if uw else 0), len(u[2]) * (rh + GAP) - GAP
            if len(u[1]) == 1:
                return self.size(u[1][0])
            if not u[1][0]:
                return field_size(u[1][1], inner)
            lw = self.size(u[1][0])[0]
            if lw > limit:
                w, h = field_size(u[1][1], inner)
                return max(lw, w), 17 + 2 + h
            w, h = field_size(u[1][1], inner - column(u[1][0]) - GAP)
            return column(u[1][0]) + GAP + w, max(h, 17)
        x, top, row, room = x0, y, 0, []
        for u in units:
            w, h = unit_size(u)
            alone = len(u) == 2 and any(k in self.moved and k not in self.right or k in self.filled for k in u[1])
            back = next((r for r in room if r[0] + w <= x0 + inner and h <= r[2]), None) if loose and len(u) == 2 and not alone else None
            if back:
                resume, (x, y) = (x, y), back[:2]
            elif x > x0 and (x + w > x0 + inner or alone or any(k in self.below for k in u[1])):
                room.append([x, y, row])
                x, y, row = x0, y + row + apart, 0
            if len(u) == 3:
                lw, fw, uw, rh = rows_size(u[2])
                for j, (label, field, unit) in enumerate(u[2]):
                    ry = y + j * (rh + GAP)
                    place[label] = ((x, ry + max(0, (rh - 17) // 2)), lw, 17)
                    place[field] = ((x + lw + GAP, ry), self.size(field)[0], self.size(field)[1])
                    if unit:
                        place[unit] = ((x + lw + GAP + fw + GAP, ry + max(0, (rh - 17) // 2)), uw, 17)
            elif len(u[1]) == 1:
                place[u[1][0]] = ((x, y), min(w, inner), h)
            elif len(u[1]) > 2:
                beside, fw, fh = several(u)
                label, lw = u[1][0], self.size(u[1][0])[0]
                place[label] = ((x, y + max(0, (fh - 17) // 2) if beside else y), min(lw, inner), 17)
                fx, fy = (x + lw + GAP, y) if beside else (x, y + 19)
                for f in u[1][1:]:
                    place[f] = ((fx, fy),) + self.size(f)
                    fx += self.size(f)[0] + GAP
            else:
                label, field = u[1]
                fw, fh = field_size(field, inner - (column(label) + GAP if label and self.size(label)[0] <= limit else 0))
                if self.kind(field) == 'box':
                    self.arrange(field, fw, place)
                fx, fy = x, y
                if label and self.size(label)[0] <= limit:
                    place[label] = ((x, y + max(0, (fh - 17) // 2)), column(label), 17)
                    fx = x + column(label) + GAP
                elif label:
                    place[label] = ((x, y), self.size(label)[0], 17)
                    fy = y + 19
                place[field] = ((fx, fy), min(fw, x0 + inner - fx), fh)
            if back:
                back[0], (x, y) = x + w + GAP, resume
                continue
            # a control the code moves sideways itself, or a label it fills with data, keeps a row of its own
            x, row = x + (inner if alone else w) + GAP, max(row, h)
        return y + row - top

    def within(self, budget, f, *args):
        """f(*args) for a part of the form that has budget of the screen's height."""
        saved, self.budget = self.budget, budget
        try:
            return f(*args)
        finally:
            self.budget = saved

    def measure(self, n, width, lack=False):
        """The height n takes at the given width, or how much the nav bar groups in it lack (remembered)."""
        key = n, width, self.budget, self.scale
        if key not in self.measured:
            tmp = {}
            h = self.height(n, width, tmp)
            tmp[n] = ('Fill', width, h)
            self.measured[key] = h, self.overflow(tmp)
        return self.measured[key][lack]

    def fit(self, n, width, place, h, f, scales=SCALES):
        """f(n, width, place, h) for a container that the code or its docking gives the height h: its content
        in as many columns as that takes, and at smaller scales (self.scale: shorter grids, trees, schedulers
        and memo fields, narrower text fields, long labels beside their fields) where it does not fit
        otherwise; gives the height its content takes (remembered)."""
        key = n, width, h, self.scale, f.__name__
        if key not in self.fitted:
            saved = self.scale
            for s in scales:
                self.scale, tmp = min(saved, s), {}
                got = self.within(h, f, n, width, tmp, h)
                if got <= h:
                    break
            self.scale = saved
            self.fitted[key] = got, tmp
        got, tmp = self.fitted[key]
        place.update(tmp)
        return got

    def height(self, n, width, place, want=0):
        """The height of a wide control n of the given width (at least want), laying out what it holds."""
        k, t = self.kind(n), self.types.get(n)
        if k == 'big':
            return max(want, BIG_HEIGHT[t] if t == 'DateNavigator' else max(BIG_MIN, int(BIG_HEIGHT.get(t, 120) * self.scale)))
        if k == 'box':
            return self.arrange(n, width, place, want)
        if k == 'tabs':
            pages = self.children.get(n, [])
            h = max([self.arrange(p, width - 8, place) for p in pages] + [24, want - NAV_HEADER - 8])
            for p in pages:
                self.arrange(p, width - 8, place, h)
            return NAV_HEADER + h + 8
        if k == 'split':
            a, b = self.children[n]
            # (where the code places the splitter itself, the first panel can be as small as its MinSize)
            pos = self.min_size.get(n) if n in self.code_split and n in self.min_size else self.split.get(n)
            if n in self.vertical:
                h1 = pos or self.arrange(a, width, place)
                self.fit(a, width, place, h1, self.arrange)
                place[a] = ('Fill', width, h1)
                # the second panel has what the first one leaves of the split's height, or of the screen's
                if want > h1 + 4:
                    h2 = want - h1 - 4
                    self.fit(b, width, place, h2, self.arrange)
                else:
                    budget, self.budget = self.budget, self.budget - h1 - 4
                    h2 = self.arrange(b, width, place)
                    self.budget = budget
                place[b] = ('Fill', width, h2)
                return h1 + 4 + h2
            w1 = pos or (width - 4) // 2
            h = max(self.arrange(a, w1, place), self.arrange(b, width - w1 - 4, place), want)
            self.arrange(a, w1, place, h)
            self.arrange(b, width - w1 - 4, place, h)
            return h
        if k == 'nav':
            groups = self.groups.get(n, [])
            if not groups:
                return max(want, 200)
            # the groups' headers and room to open the biggest one, or the ones open from the start that
            # the code does not close (a group's height is the code's GroupClientHeight where it gives one;
            # a navigation pane shows one group at a time)
            inner = []
            for g in groups:
                c, fixed = self.container.get(g), self.group_height.get(g)
                # (a group of fixed height has its content fitted to it)
                h = (self.fit(c, width, place, fixed, self.arrange) if fixed is not None and n not in self.pane
                     else self.arrange(c, width, place)) if c else 0
                inner.append(fixed if fixed is not None and n not in self.pane else h)
            if n in self.pane:
                for g in groups:
                    if self.container.get(g):
                        self.arrange(self.container[g], width, place, max(max(inner), want - NAV_HEADER * len(groups)))
            open_ = sum(h for g, h in zip(groups, inner) if g in self.expanded and n not in self.pane)
            return max(want, NAV_HEADER * len(groups) + max(inner + [open_]))
        return max(want, 23)

    def overflow(self, place):
        """How much the nav bar groups of fixed height (the code's GroupClientHeight) lack for what they hold."""
        lack = 0
        for n, groups in self.groups.items():
            if n in place and n not in self.pane:
                for g in groups:
                    if g in self.group_height and self.container.get(g):
                        lack += max(0, self.fit(self.container[g], place[n][1], {}, self.group_height[g], self.arrange) - self.group_height[g])
        return lack

    def excess(self, place, h):
        """How far the controls placed run past the containers they are placed in (the form's content is h high)."""
        def height(k):
            """The height of k where it is known: given, or its container's (docked to fill it)."""
            if k == '$this' or k not in place:
                return h if k == '$this' else None
            p, kh = self.parent.get(k, '$this'), place[k][2]
            if kh is None and height(p) is not None:
                kh = height(p) - self.caption_height(p)
            return kh
        total = 0
        for k, (where, w, kh) in place.items():
            ph = height(self.parent.get(k, '$this'))
            if kh is not None and where not in ('Fill', 'Top', 'Bottom') and ph is not None:
                total += max(0, where[1] + kh - ph)
        return total

    def layout(self):
        """The resources of the form's layout: places, sizes, docking and texts."""
        # the narrowest width (with the fewest columns) at which the form's content fits the screen
        ribbon = any(self.types.get(k) == 'RibbonControl' for k in self.children.get('$this', []))
        status = any(self.types.get(k) == 'RibbonStatusBar' for k in self.children.get('$this', []))
        if self.main_sized:
            widths, screen = [MAIN_SIZED[0] - int(self.main_sized.group(2))], MAIN_SIZED[1] - int(self.main_sized.group(3))
        else:
            # (a form the code makes lower itself has its content in that height)
            widths, screen = MAXIMIZED if self.maximized else WIDTHS, min(SCREEN_HEIGHT, self.code_height - FRAME if self.code_height else SCREEN_HEIGHT)
        title = 0 if self.code_height else self.title
        self.fitted, self.naturals, self.code_fit = {}, {}, False
        self.measured, self.budget, self.scale, best = {}, screen - RIBBON * ribbon - STATUS * status - title - 2 * MARGIN, 1, None
        for width in widths:
            place = {}
            if self.main_sized or self.code_height:
                # a form the code sizes has its content fitted to its height
                h = self.budget + 2 * MARGIN
                self.fit('$this', width, place, h, self.arrange)
            else:
                h = self.arrange('$this', width, place)
            total = h + RIBBON * ribbon + STATUS * status
            score = (self.overflow(place) + self.excess(place, h), max(0, total - screen), max(0, total - width), width)
            if best is None or score < best[0]:
                best = (score, width, h, place)
        score, width, h, place = best
        # then each container the code gives a height has its content fitted to it, in its place (at one more
        # scale where need be)
        self.fitted, self.measured, self.naturals, self.code_fit = {}, {}, {}, True
        for n, ch in self.code_heights.items():
            if n in place and place[n][0] not in ('Fill', 'Top'):
                self.fit(n, place[n][1], place, ch, self.arrange, SCALES + (LOOSE,))
                place[n] = place[n][:2] + (ch,)
        keys = {}
        offset = RIBBON * ribbon
        for n, (where, w, hh) in place.items():
            if n not in self.applied or '.' in n:
                continue
            if where in ('Fill', 'Top', 'Bottom'):
                keys[n + '.Dock'] = (DOCK, where)
            else:
                x, y = where
                if self.parent.get(n) == '$this' and not self.in_corner(n):
                    y += offset
                keys[n + '.Location'] = (POINT, f'{x}, {y}')
            if where != 'Fill' and (self.kind(n) != 'label' or self.types[n] == 'Label' or n in self.filled | self.rowed):
                keys[n + '.Size'] = (SIZE, f'{w}, {hh}')
            if self.types[n] == 'LabelControl' and n in self.rowed:
                keys[n + '.AutoSizeMode'] = ('DevExpress.XtraEditors.LabelAutoSizeMode, ' + DX, 'None')
        for n in self.hidden & self.applied:
            keys[n + '.Visible'] = (VALUE_TYPES['bool'][0], 'False')
        for i, n in enumerate(sorted(k for k in self.children.get('$this', []) if self.kind(k) == 'bardock')):
            keys[n + '.Dock'] = (DOCK, ('Top', 'Bottom', 'Left', 'Right')[i % 4])
        keys['$this.ClientSize'] = (SIZE, f'{width}, {h + offset + STATUS * status + self.title}')
        for n in self.applied:
            kind = self.kind(n)
            if n in self.texts or kind not in ('label', 'button', 'check', 'box', 'item') and n != '$this':
                continue
            if kind == 'box' and self.types.get(n) not in ('GroupControl', 'GroupBox', 'XtraTabPage', 'TabPage'):
                continue
            text = words(self.short if n == '$this' else n)
            if n + '.Properties.Caption' in self.caption_keys:
                keys[n + '.Properties.Caption'] = ('', text)
            else:
                keys[n + ('.Caption' if kind == 'item' else '.Text')] = ('', text)
        for n, items in self.radio_items.items():
            if n not in self.texts:
                for i, item in enumerate(sorted(i for i in items if i % 2)):
                    keys[f'{n}.Properties.Items{item}'] = ('', f'{words(n)} {i + 1}')
        return keys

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
    # the layout: each form's designer code (the methods that open its resource manager) and its class
    designers = {}
    for f, t in texts.items():
        for m in crm.finditer(t):
            cls = m.group(2).split('.')[-1]
            full = m.group(2) if '.' in m.group(2) else namespaces.get(cls, 'Melveto.WCS.Package') + '.' + cls
            designers.setdefault(full, []).append(t[m.end():block_end(t, m.end())])
    for full, bodies in designers.items():
        short = full.split('.')[-1]
        code = ''.join(t for t in texts.values() if re.search(r'\bclass\s+' + short + r'\b', t))
        forms[full].update(Form(short, ''.join(bodies), code).layout())
    os.makedirs(os.path.join(HERE, 'Forms'), exist_ok=True)
    for full, keys in sorted(forms.items()):
        write(os.path.join(HERE, 'Forms', full + '.resx'),
              f'{full}: the designer resources are not in the repository; the keys the code unboxes into a value type, each with its "not set" value, and a layout made from the designer code (make_resources.py).',
              [(k, v[0], v[1]) for k, v in sorted(keys.items())])
    print(len(forms), 'form resource files,', sum(len(k) for k in forms.values()), 'keys')

    # Icons.txt: the file names the code loads from the Icons folder beside the program
    # (Image.FromFile(StartupPath + "Icons\\<name>")); the build copies blank.png there under each.
    icons = {}
    for root in (SRC, os.path.join(HERE, '..', '..', 'Melveto.WCSComponents')):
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
