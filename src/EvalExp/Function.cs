/*
 * Defines the function kinds the evaluator calls. Function fixes the contract of Eval over already
 * evaluated arguments, plus the allowed argument counts. DynamicFunction runs a user-defined parse
 * subtree with its parameters bound as local variables, StaticFunction forwards the argument array
 * to a delegate, and ClearFunction is a named no-argument function. DynamicFunction and
 * StaticFunction both push a scope on the tree's context before running and pop it afterwards,
 * which keeps the scope stack balanced per call.
 */
using System.Linq;

namespace EvalExp
{
	public abstract class Function
	{
		public abstract object Eval(object[] parameters, ParseTreeEvaluator tree);

		/// <summary>
		/// Parameter names with their values; DynamicFunction binds the call's arguments into a
		/// copy of this set.
		/// </summary>
		public Variables Arguments { get; protected set; }

		public string Name { get; protected set; }
		public int MaxParameters { get; protected set; }
		public int MinParameters { get; protected set; }
        protected Function() { }
    }


	public class DynamicFunction : Function
	{
		ParseNode Node;

		public override object Eval(object[] parameters, ParseTreeEvaluator tree)
		{
			// Function arguments are static. We make a local copy that will
			// last the duration of this function's evaluation. If we didn't do
			// this, we'd be referencing and overriding the changing these
			// variable values, instead of making a local copy.
			Variables funcVars = Arguments.Clone();

			// Pushing the copy makes the parameter names resolve to this call's values while Node
			// is evaluated.
			tree.Context.PushScope(funcVars);

			// Assign each argument its local variable value
			int i = 0;
			// The keys are copied to an array first because the loop writes into funcVars while
			// walking them. Parameters are bound by position in Keys order, so parameters must
			// hold at least as many values as there are keys.
			var varKeys = funcVars.Keys.ToArray();
			foreach (string varKey in varKeys)
				funcVars[varKey] = parameters[i++];

			object result = Node.Eval(tree, null);

			// Popping restores the caller's scope.
			tree.Context.PopScope();

			return result;
		}

        public DynamicFunction(string name, ParseNode node, Variables args, int minParameters = 0, int maxParameters = 0)
		{
			Name = name;
			Node = node;
			Arguments = args;
			MinParameters = minParameters;
			MaxParameters = maxParameters;
		}
	}

	public class StaticFunction : Function
	{

        public FunctionDelegate FunctionDelegate { get; private set; }

        public override object Eval(object[] parameters, ParseTreeEvaluator tree)
        {
            // A null scope is pushed only to keep push and pop paired; the delegate receives the
            // raw parameters array.
            tree.Context.PushScope(null);

            var res = FunctionDelegate(parameters);

            tree.Context.PopScope();
            return res;
        }

        public StaticFunction(string name, FunctionDelegate function, int minParameters = 0, int maxParameters = 0)
        {
            Name = name;
            FunctionDelegate = function;
            MinParameters = minParameters;
            MaxParameters = maxParameters;
            // The argument set is left empty because a delegate takes its values by position.
            Arguments = new Variables();
        }

    }

    public class ClearFunction : Function
    {
        public ClearFunction()
        {
            Name = "Clear";
            MinParameters = 0;
            MaxParameters = 0;
        }

        /// <summary>
        /// Ignores its arguments and the context and always returns null.
        /// </summary>
        public override object Eval(object[] parameters, ParseTreeEvaluator tree)
        {
            return null;
        }
    }
}
