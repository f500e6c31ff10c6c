/*
 * A named numeric value tagged with an expression type, displayed by its name.
 */
namespace EvroLia
{
    public struct ExpSymbol
    {
        public string fname;
        public double fvalue;
        public ExpType ftype;
        public override string ToString()
        {
            return fname;
        }
    }
}
