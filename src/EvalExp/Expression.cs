/*
 * Wraps parsing and evaluation of one formula string against the shared default context. It
 * exposes the parser's error list and offers a static one-shot Eval that turns errors into their
 * message text.
 */
using System;

namespace EvalExp
{
	public class Expression
	{
	    private ParseTreeEvaluator tree;
		
		public ParseErrors Errors
		{
			get
			{
				if (tree != null)
				    return tree.Errors;
                else return null;
			}
		}

        public Expression(string exp, bool ResetContext, bool variablesCaseInsensitive = true)
		{
            // This flag is static, so it changes variable name matching for every expression, not
            // just this one.
            Variables.VariablesCaseInsensitive = variablesCaseInsensitive;
            // Resetting clears the shared Context.Default, which affects any other expression
            // using it.
            if (ResetContext)
                Context.Default.Reset();

            var scanner = new Scanner();
		    var parser = new Parser(scanner);
            tree = new ParseTreeEvaluator(Context.Default);
            // If Parse returns anything other than a ParseTreeEvaluator, tree becomes null and
            // Errors returns null.
            tree = parser.Parse(exp, tree) as ParseTreeEvaluator;
		}

		public Object Eval()
		{
			object result = tree.Eval(null);
			// Leftover stack entries after evaluation mean some values were not consumed; this is
			// recorded as an error, and the result is still returned.
			if (tree.Context.CurrentStackSize > 0)
				Errors.Add(new ParseError("Stacksize is not empty", 0, null));

			return result;
		}


		public static object Eval(string expression)
		{
			return Eval<object>(expression);
		}

        public static T Eval<T>(string expression)
        {
            Object res = null;
            string error = null;
            try
            {
                // The context is not reset, so variables from earlier evaluations stay visible;
                // the first parse error's message, or an exception's message, is returned in place
                // of a value, or thrown as an exception's message where T cannot hold it.
                var exp = new Expression(expression, false);
                if (exp.tree.Errors.Count > 0)
                    res = error = exp.tree.Errors[0].Message;
                else res = exp.Eval();
            }
            catch (Exception err)
            {
                res = error = err.Message;
            }

            if (error != null && !(res is T))
                throw new Exception(error);
            return (res==null) ? default(T) : (T)res;
        }

	}
}
