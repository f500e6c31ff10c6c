/*
 * Asks the user for one value in a small modal dialog and checks it before closing. GetValue
 * configures a fresh form, shows it, writes the entered value back only on OK and always disposes
 * the form. The value type picks the check: "D" for a number, "H" for a web address, anything else
 * plain text.
 */
using ILStandardLIB;
using System;
using System.Windows.Forms;

namespace EvroLia {

  /// <summary>Ввод 1го параметра (с контролем числа)</summary>
  public partial class InputValueFrm : ilForm {

    /// <summary>Форма ввода значения. Сюда входит обработка Exception.</summary>
    public static bool GetValue(string Prompt, string Label, string ValType, bool hideInput, int width, ref object Value) {
      InputValueFrm form = new InputValueFrm();
      try {
        if (hideInput)
          form.teValue.Properties.PasswordChar = '*';

        if (width > 0)
          form.Width = width;

        form.fValueType = ValType;
        form.Text = Prompt;
        form.lbl4Value.Text = Label;
        if (Value != null)
          if (form.fValueType == "D") {
            double dbl = Convert.ToDouble(Value);
            if (dbl.CompareTo(0) != 0)
              form.teValue.Text = dbl.ToString();
          }
          else
            form.teValue.Text = Value.ToString();

        if (form.fValueType == "D")
          ilLIB.SetNumRegEx(form.teValue, "NUM", null);

        // Enter presses OK, so keyboard input still goes through the OK handler's checks.
        form.AcceptButton = form.sbOK;
        form.ActiveControl = form.teValue;
        if (form.ShowDialog() == DialogResult.OK) {
          if (form.fValueType == "D")
            Value = ilLIB.s2d(form.teValue.Text);
          else
            Value = form.teValue.Text;
          return true;
        }
        else
          return false;
      }
      finally { form.Dispose(); }
    }

    private string fValueType = "";
    HandleKeyEvents fHandleKeyEvents = null;

    public InputValueFrm() {
      InitializeComponent();
      PrepareControls(null, null, null, false);
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = false;
      MaximizeBox = false;
      CloseBox = false;
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      fHandleKeyEvents = new HandleKeyEvents(this);
    }

    private void simpleButton1_Click(object sender, EventArgs e) {
      teValue.Text = teValue.Text.Trim();
      double dv;
      // Returning without setting DialogResult keeps the dialog open so the user can correct the
      // number.
      if (fValueType == "D" && !teValue.Text.ToDoubleEx(out dv)) {
        ilLIB.MsgBoxRsrc("WrongNumber", false);
        return;
      }

      if(fValueType == "H") {
        string s = teValue.Text.Trim();
        // An empty address is accepted as empty text; otherwise the text is replaced by the parsed
        // address's original string.
        if(string.IsNullOrEmpty(s))
          teValue.Text = "";
        else {
          var uri = ILStandardLIB.ilStandardLIB.ValidHttpURL(s);
          if (uri == null) {
            ilLIB.MsgBoxRsrc("WrongUri", false);
            return;
          }
          teValue.Text = uri.OriginalString;
        }
      }

      DialogResult = DialogResult.OK;
    }
  }
}
