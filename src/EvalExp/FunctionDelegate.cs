/*
 * Signature for a callable function: takes an argument array and returns one object.
 */
namespace EvalExp
{
    public delegate object FunctionDelegate(object[] parameters);
}
