using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xdr = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace BIG.Static
{
    /// <summary>
    /// Spreadsheet helpers over the Open XML SDK used by the XLSX imports and exports: first
    /// worksheet, rows and cells by A1 reference, cell text (shared strings resolved), writing cell
    /// values and pictures anchored to a cell. Column letters map to 1-based column numbers
    /// (A = 1, Z = 26, AA = 27).
    /// </summary>
    public static class OpenXML
    {
        public static WorkbookPart GetWorkBook(SpreadsheetDocument Document)
        {
            return Document.WorkbookPart;
        }

        public static WorksheetPart GetFirstWorksheet(SpreadsheetDocument Document)
        {
            WorkbookPart workbook = Document.WorkbookPart;
            Sheet sheet = workbook.Workbook.Sheets.Elements<Sheet>().First();
            return (WorksheetPart)workbook.GetPartById(sheet.Id);
        }

        public static Row GetRow(Worksheet Worksheet, uint RowIndex)
        {
            return Worksheet.GetFirstChild<SheetData>().Elements<Row>().FirstOrDefault(r => r.RowIndex != null && r.RowIndex.Value == RowIndex);
        }

        public static Cell GetCell(Worksheet Worksheet, string ColumnName, uint RowIndex)
        {
            Row row = GetRow(Worksheet, RowIndex);
            if (row == null) return null;
            string reference = ColumnName + RowIndex.ToString();
            return row.Elements<Cell>().FirstOrDefault(c => string.Equals(c.CellReference?.Value, reference, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Text of the cell; shared strings and booleans are resolved, a missing cell gives "".
        /// </summary>
        public static string GetCellValue(WorkbookPart Workbook, Cell Cell)
        {
            if (Cell == null) return "";
            string value = Cell.CellValue != null ? Cell.CellValue.InnerText : Cell.InnerText;
            if (Cell.DataType == null) return value ?? "";
            if (Cell.DataType.Value == CellValues.SharedString)
            {
                SharedStringTablePart table = Workbook.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();
                int index;
                if (table != null && int.TryParse(value, out index))
                    return table.SharedStringTable.ElementAt(index).InnerText;
            }
            else if (Cell.DataType.Value == CellValues.Boolean)
            {
                return value == "0" ? "FALSE" : "TRUE";
            }
            else if (Cell.DataType.Value == CellValues.InlineString)
            {
                return Cell.InlineString != null ? Cell.InlineString.InnerText : "";
            }
            return value ?? "";
        }

        public static int GetColumnIDByName(string ColumnName)
        {
            int id = 0;
            foreach (char c in ColumnName.ToUpperInvariant())
                if (c >= 'A' && c <= 'Z') id = id * 26 + (c - 'A' + 1);
            return id;
        }

        public static int GetColumnIDByName(char ColumnName)
        {
            return GetColumnIDByName(ColumnName.ToString());
        }

        public static string GetColumnNameByID(int ColumnID)
        {
            string name = "";
            while (ColumnID > 0)
            {
                int m = (ColumnID - 1) % 26;
                name = (char)('A' + m) + name;
                ColumnID = (ColumnID - m) / 26;
            }
            return name;
        }

        public static void CreateSpreadsheetWorkbook(string FilePath)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(FilePath, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbook = document.AddWorkbookPart();
                workbook.Workbook = new Workbook();
                WorksheetPart worksheet = workbook.AddNewPart<WorksheetPart>();
                worksheet.Worksheet = new Worksheet(new SheetData());
                Sheets sheets = workbook.Workbook.AppendChild(new Sheets());
                sheets.Append(new Sheet() { Id = workbook.GetIdOfPart(worksheet), SheetId = 1, Name = "Sheet1" });
                workbook.Workbook.Save();
            }
        }

        private static Cell GetOrCreateCell(Worksheet Worksheet, string ColumnName, uint RowIndex)
        {
            SheetData sheetData = Worksheet.GetFirstChild<SheetData>();
            Row row = GetRow(Worksheet, RowIndex);
            if (row == null)
            {
                row = new Row() { RowIndex = RowIndex };
                Row after = sheetData.Elements<Row>().LastOrDefault(r => r.RowIndex != null && r.RowIndex.Value < RowIndex);
                if (after != null) sheetData.InsertAfter(row, after); else sheetData.InsertAt(row, 0);
            }
            string reference = ColumnName + RowIndex.ToString();
            Cell cell = row.Elements<Cell>().FirstOrDefault(c => string.Equals(c.CellReference?.Value, reference, StringComparison.OrdinalIgnoreCase));
            if (cell == null)
            {
                cell = new Cell() { CellReference = reference };
                int column = GetColumnIDByName(ColumnName);
                Cell before = row.Elements<Cell>().FirstOrDefault(c => GetColumnIDByName(new string((c.CellReference?.Value ?? "").TakeWhile(char.IsLetter).ToArray())) > column);
                if (before != null) row.InsertBefore(cell, before); else row.Append(cell);
            }
            return cell;
        }

        private static void WriteValue(Cell Cell, string Value)
        {
            double number;
            if (Value != null && double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                Cell.DataType = null;
                Cell.CellValue = new CellValue(number.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                Cell.DataType = CellValues.InlineString;
                Cell.CellValue = null;
                Cell.InlineString = new InlineString(new Text(Value ?? ""));
            }
        }

        /// <summary>
        /// Writes the value into the cell, creating the row and cell when missing; numbers are
        /// written as numbers, anything else as text.
        /// </summary>
        public static void CreateCellWithValue(Worksheet Worksheet, string ColumnName, uint RowIndex, string Value)
        {
            WriteValue(GetOrCreateCell(Worksheet, ColumnName, RowIndex), Value);
        }

        public static void CreateCellWithValue(Worksheet Worksheet, string ColumnName, int RowIndex, string Value)
        {
            CreateCellWithValue(Worksheet, ColumnName, (uint)RowIndex, Value);
        }

        /// <summary>
        /// Writes the value into an existing cell; false when the cell is not there.
        /// </summary>
        public static bool SetCellValue(Worksheet Worksheet, string ColumnName, uint RowIndex, string Value)
        {
            Cell cell = GetCell(Worksheet, ColumnName, RowIndex);
            if (cell == null) return false;
            WriteValue(cell, Value);
            return true;
        }

        /// <summary>
        /// Bytes and format (file extension of the image part, e.g. "png") of the first picture
        /// whose top-left anchor is on the given cell (1-based row and column); null when none.
        /// </summary>
        public static byte[] GetImageAnchoredToCell(WorksheetPart Worksheet, int RowIndex, int ColumnIndex, out string Format)
        {
            Format = "";
            DrawingsPart drawings = Worksheet.DrawingsPart;
            if (drawings == null || drawings.WorksheetDrawing == null) return null;
            foreach (OpenXmlElement anchor in drawings.WorksheetDrawing.Elements())
            {
                Xdr.FromMarker from = anchor.GetFirstChild<Xdr.FromMarker>();
                Xdr.Picture picture = anchor.GetFirstChild<Xdr.Picture>();
                if (from == null || picture == null) continue;
                int row = int.Parse(from.RowId.Text) + 1;
                int column = int.Parse(from.ColumnId.Text) + 1;
                if (row != RowIndex || column != ColumnIndex) continue;
                string embed = picture.BlipFill?.Blip?.Embed?.Value;
                if (embed == null) continue;
                ImagePart image = (ImagePart)drawings.GetPartById(embed);
                Format = Path.GetExtension(image.Uri.OriginalString).TrimStart('.');
                using (Stream s = image.GetStream())
                using (MemoryStream m = new MemoryStream())
                {
                    s.CopyTo(m);
                    return m.ToArray();
                }
            }
            return null;
        }
    }
}
