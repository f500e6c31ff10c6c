/*
 * Carries an operation's outcome: a success flag, Res, and an optional object, Value, that starts
 * as null.
 */
using ILStandardLIB;

namespace EvroLia {
  /// <summary>Результат выполнения расширения. Ссылка на объект, если есть.</summary>
  public class ExtensionOpResult {
    public ExtensionOpResult() {
      Value = null;
    }

    public bool Res { get; set; }
    public object Value { get; set; }
  }
}
