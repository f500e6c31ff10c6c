/*
 * Wraps a splash-screen wait form: ShowWait opens it and sets the caption and description only
 * when they are non-empty, and CloseWait closes it again.
 */
namespace EvroLia {
  public partial class ilWaitMessageFrm : ilForm {
    public ilWaitMessageFrm() {
      InitializeComponent();
    }

    public void ShowWait(string caption = "", string description = "") {
      ssmWait.ShowWaitForm();
      if (!string.IsNullOrEmpty(caption))
        ssmWait.SetWaitFormCaption(caption);
      if (!string.IsNullOrEmpty(description))
        ssmWait.SetWaitFormDescription(description);
    }

    public void CloseWait() {
      ssmWait.CloseWaitForm();
    }
  }
}
