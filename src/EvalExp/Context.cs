/*
 * Globals, functions and the stack of call scopes. A name is read from the innermost pushed scope
 * outwards to the globals (a null scope hides nothing); assignment writes where the name is found,
 * a new name goes into the globals. Names match as Variables decides.
 */
using System.Collections.Generic;

namespace EvalExp
{
    public class Context
    {
        public static Context Default { get; } = new Context();

        private readonly List<Variables> scopes = new List<Variables>();

        public Variables Globals { get; private set; }
        public Dictionary<string, Function> Functions { get; private set; }
        public int CurrentStackSize => scopes.Count;

        public Context()
        {
            Reset();
        }

        public void Reset()
        {
            Globals = new Variables();
            Functions = new Dictionary<string, Function>(new ExpVariableEqualityComparer());
            var clear = new ClearFunction();
            Functions[clear.Name] = clear;
        }

        public void PushScope(Variables scope)
        {
            scopes.Add(scope);
        }

        public void PopScope()
        {
            scopes.RemoveAt(scopes.Count - 1);
        }

        public Variables Find(string name)
        {
            for (int i = scopes.Count - 1; i >= 0; i--)
                if (scopes[i] != null && scopes[i].ContainsKey(name))
                    return scopes[i];
            return Globals.ContainsKey(name) ? Globals : null;
        }

        public object Assign(string name, object value)
        {
            (Find(name) ?? Globals)[name] = value;
            return value;
        }
    }
}
