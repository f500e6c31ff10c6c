/*
 * Evaluates a spreadsheet formula over named application fields inside an in-memory FlexCel
 * workbook. A formula has three forms. The UI form uses field names and the current culture's
 * separators. The stored form uses field codes and the <ls> and <ds> markers. The calc form uses
 * bare codes with a comma and a point. The constructor writes one named cell per field with the
 * formula below them, and Calc rewrites only changed fields, recalculates and reads the formula
 * cell.
 */
using FlexCel.Core;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvaluateOnXls
{
    public class EvalOnXls
    {
        /// <summary>
        /// Markers that keep stored formulas independent of the culture they were typed in.
        /// </summary>
        static string listSeparator4stored = "<ls>";
        static string decSeparator4stored = "<ds>";

        private string m_Formula;
        private int m_ValueRow = 0;

        private ExcelFile m_Xls = null;

        public static string UI2Stored(string formula, List<EvalOnXlsAppFld> fields)
        {
            formula = formula.Trim();

            if (fields != null)
            {
                foreach (EvalOnXlsAppFld fld in fields)
                    formula = formula.Replace("#" + fld.Name + "#", "#" + fld.Code + "#");
            }

            // The list separator is replaced before the decimal separator; with ; and , as the
            // culture's separators and Price coded P1, #Price#*ROUND(1,5;0) becomes
            // #P1#*ROUND(1<ds>5<ls>0).
            return formula.Replace(CultureInfo.CurrentCulture.TextInfo.ListSeparator, listSeparator4stored).
                           Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, decSeparator4stored);
        }

        public static string Stored2UI(string formula, List<EvalOnXlsAppFld> fields)
        {
            if (fields != null)
            {
                foreach (EvalOnXlsAppFld fld in fields)
                    formula = formula.Replace("#" + fld.Code + "#", "#" + fld.Name + "#");
            }

            return formula.Replace(listSeparator4stored, CultureInfo.CurrentCulture.TextInfo.ListSeparator).
                           Replace(decSeparator4stored, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        public static string Stored2Calc(string formula, List<EvalOnXlsAppFld> fields)
        {
            if (fields != null)
            {
                foreach (EvalOnXlsAppFld fld in fields)
                    formula = formula.Replace("#" + fld.Code + "#", fld.Code);
            }

            // The calc form uses a point for decimals and a comma between arguments, so the stored
            // example becomes P1*ROUND(1.5,0).
            return formula.Replace(decSeparator4stored, ".").Replace(listSeparator4stored, ",");
        }

        public EvalOnXls(string formula, List<EvalOnXlsAppFld> appFields)
        {
            m_Formula = Stored2Calc(formula, appFields);
            Init(appFields);
        }

        private void SetValue(int row, EvalOnXlsAppFld item)
        {
            // Clearing the flag after writing keeps Calc from rewriting values that have not
            // changed.
            m_Xls.SetCellValue(row, 1, item.Value);
            item.ValueIsModified = false;
        }

        private void Init(List<EvalOnXlsAppFld> appFields)
        {
            m_Xls = new FlexCel.XlsAdapter.XlsFile(true);
            m_Xls.NewFile(1);
            int i = 0;

            if (appFields != null)
            {
                foreach (EvalOnXlsAppFld item in appFields)
                {
                    i++;
                    // Rows start at 1; Calc uses XlsRow to rewrite values, so it must receive the
                    // same field objects.
                    item.XlsRow = i;
                    // Names the cell in column 1 of row i after the field's Code, which is how the
                    // bare codes in the calc formula resolve.
                    m_Xls.SetNamedRange(new TXlsNamedRange(item.Code, 0, m_Xls.ActiveSheet, i, 1, i, 1, 0));
                    SetValue(i, item);
                }
            }

            // With three fields, rows 1 to 3 hold the values and the formula goes in row 4.
            m_ValueRow = i + 1;
            m_Xls.SetCellValue(m_ValueRow, 1, new TFormula("=" + m_Formula));
        }

        public object Calc(List<EvalOnXlsAppFld> appFields)
        {
            if (appFields != null)
            {
                foreach (EvalOnXlsAppFld fld in appFields)
                    if (fld.ValueIsModified)
                        SetValue(fld.XlsRow, fld);
            }

            // Recalculation follows the writes, so the formula cell reflects the new values.
            m_Xls.Recalc(true);
            return m_Xls.GetCellValue(m_ValueRow, 1);
        }
    }

    public class EvalOnXlsAppFld
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public int XlsRow { get; set; }
        object m_Value = null;
        public object Value
        {
            get { return m_Value; }
            // Any assignment, even of the same value, marks the field for rewriting on the next
            // Calc.
            set { m_Value = value; ValueIsModified = true; }
        }
        public bool ValueIsModified { get; set; }
    }
}
