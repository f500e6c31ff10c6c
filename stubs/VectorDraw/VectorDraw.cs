// Stand-in for the VectorDraw CAD document (a host engine, not rebuilt): only what this project calls; the document holds the text styles it is given.
using System.Collections.Generic;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdObjects
{
    public class vdDocument
    {
        public vdTextstyles TextStyles { get; } = new vdTextstyles();
    }

    public class vdTextstyles : List<vdTextstyle>
    {
        public vdTextstyle FindName(string name)
        {
            return Find(s => string.Compare(s.Name, name, true) == 0);
        }

        public vdTextstyle Add(string name)
        {
            vdTextstyle style = new vdTextstyle { Name = name };
            Add(style);
            return style;
        }
    }
}

namespace VectorDraw.Professional.vdPrimaries
{
    public class vdTextstyle
    {
        public string Name { get; set; }
        public string FontFile { get; set; }
        public vdTextstyleExtra Extra { get; } = new vdTextstyleExtra();
    }

    public class vdTextstyleExtra
    {
        public bool Bold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsOverLine { get; set; }
        public bool IsStrikeOut { get; set; }
        public bool IsUnderLine { get; set; }
    }
}

namespace VectorDraw.Render
{
    public class vdRender
    {
    }
}
