/*
 * Round-trips object graphs through ilLIB.SerializeObject, which writes into a MemoryStream, and
 * an ObjectDeserializer given the assembly name "EvroLiaTests". The model classes have enums,
 * Point and Color structs, lists, arrays, a shared reference, a child-to-parent back link and an
 * ignored property. One class also declares its parameterless constructor second. The tests check
 * that values and object identity survive and that ignored members and the linkID marker stay out
 * of the text. They also check that one deserializer can read the same stream twice into separate
 * graphs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EvroLia;
using ObjectSerialization;
using Xunit;

namespace EvroLiaTests
{
    public enum Shade { Light, Dark }

    [Serializable]
    public class Part
    {
        public string Name { get; set; }
    }

    [Serializable]
    public class Drawing
    {
        public List<Part> Parts { get; set; } = new List<Part>();
        public Shade Shade { get; set; }
        public Point Origin { get; set; }
        public Color Pen { get; set; }
        public Part Main { get; set; }
        /// <summary>
        /// SerializeIgnore keeps Secret out of the output, so it reads back as null.
        /// </summary>
        [SerializeIgnore] public string Secret { get; set; }
    }

    [Serializable]
    public class Plain
    {
        public List<string> Words { get; set; } = new List<string>();
        public List<DateTime> Dates { get; set; } = new List<DateTime>();
        public List<decimal> Sums { get; set; } = new List<decimal>();
    }

    [Serializable]
    public class Node
    {
        /// <summary>
        /// The one-argument constructor comes first; the deserializer must still create Node
        /// through the parameterless one.
        /// </summary>
        public Node(string name) { Name = name; }
        public Node() { }
        public string Name { get; set; }
        public Node Child { get; set; }
        /// <summary>
        /// A child whose Parent is its holder forms a cycle the serializer must write without
        /// looping.
        /// </summary>
        public Node Parent { get; set; }
    }

    public class SerializationTests
    {
        [Fact]
        public void Graph_RoundTrips_SharedReferenceOnce()
        {
            var d = new Drawing { Shade = Shade.Dark, Origin = new Point(10, -20), Pen = Color.FromArgb(255, 10, 20, 30), Secret = "pw" };
            d.Parts.Add(new Part { Name = "a" });
            d.Parts.Add(new Part { Name = "b" });
            // Main is the same object as Parts[1], so reading back must give one object in both
            // places, not a copy.
            d.Main = d.Parts[1];

            MemoryStream ms = ilLIB.SerializeObject(d);
            // The text is read from a copy of the bytes made by ToArray, leaving ms itself for the
            // deserializer.
            Assert.DoesNotContain("Secret", new StreamReader(new MemoryStream(ms.ToArray())).ReadToEnd());

            var back = (Drawing)new ObjectDeserializer("EvroLiaTests").Deserialize(ms);
            Assert.Equal(new[] { "a", "b" }, back.Parts.ConvertAll(p => p.Name));
            Assert.Equal(Shade.Dark, back.Shade);
            Assert.Equal(new Point(10, -20), back.Origin);
            Assert.Equal(Color.FromArgb(255, 10, 20, 30), back.Pen);
            Assert.Same(back.Parts[1], back.Main);
            Assert.Null(back.Secret);
        }

        [Fact]
        public void NamedColor_RoundTrips()
        {
            // Color equality includes whether a color is named, so Color.Red only matches if the
            // name survives, not just the ARGB value.
            var back = (Drawing)new ObjectDeserializer("EvroLiaTests").Deserialize(ilLIB.SerializeObject(new Drawing { Pen = Color.Red }));
            Assert.Equal(Color.Red, back.Pen);
        }

        [Fact]
        public void PlainListItems_KeepTheirValues()
        {
            // The two equal strings, a UTC date with milliseconds and a decimal must come back as
            // values; no linkID means plain items carry no reference ids.
            var p = new Plain { Words = { "a", "a" }, Dates = { new DateTime(2020, 1, 2, 3, 4, 5, 678, DateTimeKind.Utc) }, Sums = { 1.25m } };
            MemoryStream ms = ilLIB.SerializeObject(p);
            Assert.DoesNotContain("linkID", new StreamReader(new MemoryStream(ms.ToArray())).ReadToEnd());

            var back = (Plain)new ObjectDeserializer("EvroLiaTests").Deserialize(ms);
            Assert.Equal(p.Words, back.Words);
            Assert.Equal(p.Dates, back.Dates);
            Assert.Equal(DateTimeKind.Utc, back.Dates[0].Kind);
            Assert.Equal(p.Sums, back.Sums);
        }

        [Fact]
        public void Arrays_RoundTrip()
        {
            var parts = (Part[])new ObjectDeserializer("EvroLiaTests").Deserialize(ilLIB.SerializeObject(new[] { new Part { Name = "a" } }));
            Assert.Equal("a", Assert.Single(parts).Name);

            // A jagged int[][] comes back with rows of different length; Assert.Equal compares
            // them element by element.
            var rows = (int[][])new ObjectDeserializer("EvroLiaTests").Deserialize(ilLIB.SerializeObject(new[] { new[] { 1, 2 }, new[] { 3 } }));
            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3 } }, rows);
        }

        [Fact]
        public void ParameterlessConstructor_DeclaredSecond_IsUsed()
        {
            var back = (Node)new ObjectDeserializer("EvroLiaTests").Deserialize(ilLIB.SerializeObject(new Node("n")));
            Assert.Equal("n", back.Name);
        }

        [Fact]
        public void ChildLinkBackToParent_IsTheParent()
        {
            var n = new Node { Name = "p", Child = new Node { Name = "c" } };
            n.Child.Parent = n;
            MemoryStream ms = ilLIB.SerializeObject(n);

            var reader = new ObjectDeserializer("EvroLiaTests");
            var back = (Node)reader.Deserialize(ms);
            Assert.Same(back, back.Child.Parent);
            // The same reader reading ms again builds a new graph whose back link points inside
            // that graph, so references are not shared between calls.
            var again = (Node)reader.Deserialize(ms);
            Assert.NotSame(back, again);
            Assert.Same(again, again.Child.Parent);
        }
    }
}
