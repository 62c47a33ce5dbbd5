/*
 * Represents one editable point of a LanreVanCurve, with its frame in realpositionFloat.X and its
 * value in realpositionFloat.Y. The random-range properties read and write the RandValue of the
 * parent curve's first and last points and the parent's RandPercent flag, so every point of a
 * curve shows the same values. The parent link is not serialized; after loading, BindParent
 * resolves m_parentID and adds the point to the parent's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using NorleZa.ParticleEngine;
using System.ComponentModel;
using System.Windows.Forms;
using NorleZa.ParticleSystem;
using NorleZa.CurveEngine;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Graphics;

namespace NorleZa.CurveEngine.CurveType
{
    [Serializable]
    public class LanreVanCurvePoint : ParticleBaseItem
    {
        [XmlIgnore,Browsable(false)]
        public LanreVanCurve m_Parent;

        [XmlIgnore, Browsable(false)]
        public float rotation { get; set; }

        public Vector2 realpositionFloat;

        [XmlIgnore]
        [Browsable(false)]
        public bool m_Selectable { get; set; }

        [XmlIgnore, Browsable(false)]
        public string Tag { get; set; }

        [Browsable(false)]
        public float RandValue { get; set; }

        [Category("Random")]
        public float RandBegin
        {
            get
            {
                // Needs the parent's point list to be non-empty. With no parent the range reads as
                // 0 and writes are dropped.
                if(m_Parent != null) return this.m_Parent.m_CurvePoint[0].RandValue;
                return 0;
            }
            set
            {
                if (m_Parent != null) this.m_Parent.m_CurvePoint[0].RandValue = value;
            }
        }

        [Category("Random")]
        public float RandEnd
        {
            get
            {
                if (m_Parent != null) return this.m_Parent.m_CurvePoint.Last().RandValue;
                return 0;
            }
            set
            {
                if (m_Parent != null) this.m_Parent.m_CurvePoint.Last().RandValue = value;
            }
        }

        [Category("Random")]
        public bool IsPercent
        {
            get 
            {
                return m_Parent != null && m_Parent.RandPercent;
            }
            set
            {
                if (m_Parent != null) m_Parent.RandPercent = value;
            }
        }

        [Category("position")]
        [XmlIgnore]
        public float Frame
        {
            get
            {
                // Truncates toward zero: an X of 12.7 reads as 12 and -3.5 reads as -3, though the
                // setter keeps the fraction.
                return (int)this.realpositionFloat.X;
            }
            set
            {
                this.realpositionFloat = new Vector2(value, this.realpositionFloat.Y);
            }
        }

        [XmlIgnore]
        [Category("position")]
        public float Value
        {
            get
            {
                return (int)this.realpositionFloat.Y;
            }
            set
            {
                this.realpositionFloat.Y = value;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public Color m_teinte { get; set; }

        [Category("ParentCurve")]
        [ReadOnly(true)]
        public int m_EmiterId
        {
            get
            {
                // Dereferences m_Parent without a check, so it needs a bound parent; the setter
                // discards its value.
                return m_Parent.m_parentUniqueId;
            }
            set
            {
                
            }
        }

        [Category("ParentCurve")]
        [ReadOnly(true)]
        public int m_parentID { get; set; }

        /// <summary>
        /// Leaves m_Parent null. XmlSerializer needs a parameterless constructor, and BindParent
        /// attaches the parent later.
        /// </summary>
        public LanreVanCurvePoint()
        {
            this.name = "vertex_";
            this.primitive = new Rectangle(0, 0, 15, 15);
        }

        public LanreVanCurvePoint(LanreVanCurve parent)
            : base(false)
        {
            this.name = "vertex_";
            this.primitive = new Rectangle(0, 0, 15, 15);            
            this.m_Parent = parent;
            this.m_parentID = parent.uniqueId;            
        }

        public override Rectangle GetBox()
        {
            Rectangle box = this.primitive;
            // Centres the box on the point: with m_CurveScale 2 and X 100, X = 100 - 15/4 = 96.25,
            // which truncates to 96, and the width below becomes 7 (7.5 truncated).
            box.X = (int)(this.realpositionFloat.X - this.primitive.Width / (2.0f * LanreVanCurveControler.Instance.m_CurveScale));
            // Y is flipped, stretched by the parent's drawRatio and shifted by m_offset. With Y
            // 10, drawRatio 1, offset 0 and scale 2, the result -13.75 truncates to -13.
            box.Y = (int)(-1.0f * this.m_Parent.drawRatio * this.realpositionFloat.Y + (-this.primitive.Height / (2.0f * LanreVanCurveControler.Instance.m_CurveScale)) - this.m_Parent.m_offset);

            box.Width = (int)(15/LanreVanCurveControler.Instance.m_CurveScale);
            box.Height = (int)(15 / LanreVanCurveControler.Instance.m_CurveScale);
         
            return box;
        }

        public override object Clone()
        {
            // The copy shares only the parent and the position. RandValue, Tag, rotation and
            // colour are not copied, and the copy is not added to the parent's point list.
            LanreVanCurvePoint item = new LanreVanCurvePoint(this.m_Parent);
            item.realpositionFloat = this.realpositionFloat;
            return item;
        }

        public void BindParent(List<ParticleSystem.ParticleSystem> lsys)
        {
            // Looks the parent up by m_parentID among the given systems; a result that is not a
            // LanreVanCurve also counts as not found.
            this.m_Parent = ParticleControler.Instance.getItemByUniqueId(this.m_parentID, lsys) as LanreVanCurve;
            if (m_Parent == null)
            {
                MessageBox.Show("Curve not found, check All of them!!!");
                return;
            }
            // Nothing checks for duplicates, so calling BindParent twice adds the point twice.
            this.m_Parent.m_CurvePoint.Add(this);
        }
    }
}
