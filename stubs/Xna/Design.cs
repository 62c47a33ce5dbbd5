// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Design), written for this project: the editor derives its colour converter from it.
using System.ComponentModel;

namespace Microsoft.Xna.Framework.Design
{
    public class ColorConverter : ExpandableObjectConverter
    {
    }
}
