/*
 * Stand-in for netDxf's layer table entry and block definition (the members the program calls).
 */
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf.Tables
{
    public class Layer
    {
        public Layer(string name) { Name = name; }
        public string Name { get; }
        public bool IsVisible { get; set; } = true;
        public AciColor Color { get; set; } = new AciColor(7);
    }
}

namespace netDxf.Blocks
{
    public class Block
    {
        public Block(string name) { Name = name; }
        public string Name { get; }
        public netDxf.Tables.Layer Layer { get; set; }
        public Vector3 Origin { get; set; }
        public List<EntityObject> Entities { get; } = new List<EntityObject>();
    }
}
