// Stand-in for the FlexCel spreadsheet engine (not served by any registry): only what this project calls, handing the work on to ClosedXML.
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using ClosedXML.Excel.CalcEngine.Exceptions;

namespace FlexCel.Core
{
    public enum TFlxFormulaErrorValue { ErrNull, ErrDiv0, ErrValue, ErrRef, ErrName, ErrNum, ErrNA }

    public class TFormula
    {
        public TFormula(string text) { Text = text; }
        public string Text { get; }
        public object Result { get; set; }
    }

    public class TXlsNamedRange
    {
        /// <summary>
        /// optionFlags is not kept. In FlexCel, it carries the name's options, such as whether the
        /// name is hidden.
        /// </summary>
        public TXlsNamedRange(string name, int nameSheetIndex, int rangeSheet, int top, int left, int bottom, int right, int optionFlags)
        {
            Name = name; NameSheetIndex = nameSheetIndex; RangeSheet = rangeSheet;
            Top = top; Left = left; Bottom = bottom; Right = right;
        }
        public string Name { get; }
        public int NameSheetIndex { get; }
        public int RangeSheet { get; }
        public int Top { get; }
        public int Left { get; }
        public int Bottom { get; }
        public int Right { get; }
    }

    public static class TFormulaMessages
    {
        public static string ErrString(TFlxFormulaErrorValue err)
        {
            switch (err)
            {
                case TFlxFormulaErrorValue.ErrNull: return "#NULL!";
                case TFlxFormulaErrorValue.ErrDiv0: return "#DIV/0!";
                case TFlxFormulaErrorValue.ErrRef: return "#REF!";
                case TFlxFormulaErrorValue.ErrName: return "#NAME?";
                case TFlxFormulaErrorValue.ErrNum: return "#NUM!";
                case TFlxFormulaErrorValue.ErrNA: return "#N/A";
                default: return "#VALUE!";
            }
        }
    }

    public abstract class ExcelFile
    {
        public abstract int ActiveSheet { get; }
        public abstract void NewFile(int sheetCount);
        public abstract void SetCellValue(int row, int col, object value);
        public abstract object GetCellValue(int row, int col);
        public abstract void SetNamedRange(TXlsNamedRange range);
        public abstract void Recalc(bool forced);
    }
}

namespace FlexCel.XlsAdapter
{
    using FlexCel.Core;

    public class XlsFile : ExcelFile
    {
        private XLWorkbook m_Wb;
        private int m_ActiveSheet = 1;

        /// <summary>
        /// allowOverwritingFiles is ignored, and no workbook exists until NewFile is called. In
        /// FlexCel, the flag decides whether saving may replace an existing file.
        /// </summary>
        public XlsFile(bool allowOverwritingFiles) { }

        // Paths written with "\\" are taken as the local separator where the file is not found as given.
        public XlsFile(string fileName)
        {
            if (!File.Exists(fileName))
                fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            m_Wb = new XLWorkbook(fileName);
        }

        public override int ActiveSheet { get { return m_ActiveSheet; } }

        private IXLCell Cell(int row, int col) { return m_Wb.Worksheet(m_ActiveSheet).Cell(row, col); }

        public override void NewFile(int sheetCount)
        {
            m_Wb = new XLWorkbook();
            for (int i = 1; i <= sheetCount; i++)
                m_Wb.Worksheets.Add("Sheet" + i);
            m_ActiveSheet = 1;
        }

        public override void SetCellValue(int row, int col, object value)
        {
            IXLCell cell = Cell(row, col);
            if (value is TFormula)
                cell.FormulaA1 = ((TFormula)value).Text;
            else if (value == null)
                cell.Clear(XLClearOptions.Contents);
            else if (value is string)
                cell.SetValue((string)value);
            else
                cell.Value = value;
        }

        public override void SetNamedRange(TXlsNamedRange range)
        {
            // A local name is scoped to the range's own sheet, RangeSheet. In FlexCel,
            // NameSheetIndex itself names the sheet the name belongs to, with 0 meaning the whole
            // workbook.
            IXLWorksheet ws = m_Wb.Worksheet(range.RangeSheet);
            ws.Range(range.Top, range.Left, range.Bottom, range.Right)
              .AddToNamed(range.Name, range.NameSheetIndex == 0 ? XLScope.Workbook : XLScope.Worksheet);
        }

        // ClosedXML computes a formula when its value is read; this marks every formula for a fresh computation.
        public override void Recalc(bool forced)
        {
            // forced is ignored; every formula is invalidated either way.
            foreach (IXLCell cell in m_Wb.Worksheets.SelectMany(ws => ws.CellsUsed(c => c.HasFormula)))
                cell.InvalidateFormula();
        }

        public override object GetCellValue(int row, int col)
        {
            IXLCell cell = Cell(row, col);
            if (!cell.HasFormula)
                return cell.IsEmpty() ? null : cell.Value;
            TFormula f = new TFormula("=" + cell.FormulaA1);
            try
            {
                object v = cell.Value;
                if (v is double && (double.IsNaN((double)v) || double.IsInfinity((double)v)))
                    f.Result = TFlxFormulaErrorValue.ErrNum;
                else if (v is Enum && v.GetType().Name == "ExpressionErrorType")
                    f.Result = FromClosedXmlError(v.ToString());
                else
                    f.Result = v;
            }
            catch (Exception e)
            {
                // ClosedXML's evaluator throws where a spreadsheet shows an error value; any other failure is a wrong argument.
                f.Result = FromClosedXmlError(e is CalcEngineException ? e.GetType().Name.Replace("Exception", "") : "");
            }
            return f;
        }

        private static TFlxFormulaErrorValue FromClosedXmlError(string name)
        {
            switch (name)
            {
                case "DivisionByZero": return TFlxFormulaErrorValue.ErrDiv0;
                case "NameNotRecognized": return TFlxFormulaErrorValue.ErrName;
                case "CellReference": return TFlxFormulaErrorValue.ErrRef;
                case "NoValueAvailable": return TFlxFormulaErrorValue.ErrNA;
                case "NumberInvalid":
                case "Number": return TFlxFormulaErrorValue.ErrNum;
                case "NullValue": return TFlxFormulaErrorValue.ErrNull;
                default: return TFlxFormulaErrorValue.ErrValue;
            }
        }
    }
}
