/*
 * Shared expression-evaluation types: a function callback delegate, event kinds and token
 * categories.
 */
namespace EvroLia
{
    public delegate ExpSymbol EvaluateFunctionDelegate(string name, params object[] args);

    /// <summary>
    /// etDiagnostic follows on as 2.
    /// </summary>
    public enum EventTypes { etException = 1, etDiagnostic };

    public enum ExpType
    {
        Variable,
        Value,
        Operator,
        Function,
        Result,
        Bracket,
        Comma,
        Error,
    };
}
