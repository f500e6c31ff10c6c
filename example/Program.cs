using System;
using System.Collections.Generic;
using System.IO;
using CustomBuiltRegistry;
using EvalExp;
using EvaluateOnXls;
using FlexCel.Core;

namespace Example
{
    // Uses the library as a caller does: an XML registry round trip, then each argument evaluated
    // as an expression, then a formula over two named fields computed on a workbook.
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
            List<EvalOnXlsAppFld> fields = new List<EvalOnXlsAppFld> {
                new EvalOnXlsAppFld { Code = "FLD_L", Name = "Length", Value = 2.5 },
                new EvalOnXlsAppFld { Code = "FLD_W", Name = "Width", Value = 4.0 } };
            string formula = EvalOnXls.UI2Stored("#Length#*#Width#", fields);
            Console.WriteLine("#Length#*#Width# => " + ((TFormula)new EvalOnXls(formula, fields).Calc(fields)).Result);
        }
    }
}
