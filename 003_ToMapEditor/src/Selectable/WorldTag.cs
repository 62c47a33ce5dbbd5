/*
 * Describes a named marker on the map with a free text tag and flags for border limit, challenge
 * and spawn point, grouped under WorldTag in the property grid. Its primitive is read with Y as
 * the bottom edge, so getposition and findSelect both measure upward from it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.ComponentModel;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable
{
    public class WorldTag : Selectable
    {
        [Browsable(false), XmlIgnore]
        public float rotation { get; set; }

        [XmlIgnore, Browsable(false)]
        public Texture2D Texture { get; set; }

        [Category("WorldTag")]
        public bool BorderLimit { get; set; }

        [Category("WorldTag")]
        public string Tag { get; set; }

        [Category("WorldTag")]
        public bool isChallenge { get; set; }

        private bool m_sp;
        [Category("WorldTag")]
        public bool SpawnPoint
        {
            get { return m_sp; }
            set { m_sp = value; }
        }

        public WorldTag() : base()
        {
            this.name = "worldTag";
            this.SpawnPoint = false;
            this.BorderLimit = false;
            this.isChallenge = false;
        }

        public override object Clone()
        {
            WorldTag clone = new WorldTag();
            // The texture reference is shared with the original, not duplicated.
            clone.Texture = this.Texture;
            clone.name = this.name;
            clone.primitive = this.primitive;
            clone.SpawnPoint = this.SpawnPoint;
            clone.BorderLimit = this.BorderLimit;
            clone.isChallenge = isChallenge;
            return clone;
        }

        public Vector2 getposition()
        {
            // This is the centre of the box above Y, with integer halving: primitive (100, 200,
            // 40, 60) gives (120, 170), and a width of 41 also gives X 120.
            return new Vector2(primitive.X + primitive.Width / 2, primitive.Y - primitive.Height / 2);
        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            Rectangle nPrimitive = primitive;
            // Shifting up by the height turns (100, 200, 40, 60) into the hit box (100, 140, 40,
            // 60).
            nPrimitive.Y -= nPrimitive.Height;

            if (collid.Intersects(nPrimitive) && !found)
            {
                if (!EPressed && !m_Selectable)
                    return;

                m_Selectable = true;
                if (ctrlPressed)
                {
                    isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add((Selectable)this);
                }
                else
                {
                    isSelected = !isSelected;
                }
                found = true;
                return;
            }

            // Ctrl with a miss clears the flag directly, while a Ctrl hit also adds the tag to the
            // shared selection list.
            if (ctrlPressed)
                isSelected = false;
        }

    }
}
