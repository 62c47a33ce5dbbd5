/*
 * Plain value-type record pairing an integer id with a Vector4 colour.
 */
using System.Windows.Forms;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;

namespace ToMapEditor.Forms
{
    public struct SaveMemo
    {
        public int m_id;
        public Vector4 m_color;
    }
}
