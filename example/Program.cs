using System;
using System.IO;
using CustomBuiltRegistry;
using EvalExp;

namespace Example
{
    // Uses the library as a caller does: an XML registry round trip, then each argument evaluated
    // as an expression.
    static class Program
    {
        static void Main(string[] args)
        {
            string file = Path.Combine(Path.GetTempPath(), "example-registry.xml");
            RegistryFunctions.InitialiseDocument();
            RegistryFunctions.SetKeyValue("/Base/Example/Settings", "Greeting", "hello", true);
            RegistryFunctions.ExportRegistryHive(file);
            RegistryFunctions.ImportRegistryHive(file);
            Console.WriteLine("registry: " + RegistryFunctions.GetKeyValue("Example/Settings", "Greeting"));
            foreach (string arg in args)
                Console.WriteLine(arg + " => " + Expression.Eval(arg));
        }
    }
}
