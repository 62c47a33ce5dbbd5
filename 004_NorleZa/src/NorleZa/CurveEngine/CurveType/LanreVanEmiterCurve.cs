/*
 * Turns the curve into a marker for an emitter's start and end times: a flat LINE with two points
 * that is always drawn and takes no new points. Its validate keeps the two points ordered and
 * level, clamps them between 0 and the parent's dure, and copies them into the emitter's startTime
 * and endTime, then revalidates and rebuilds each curve the emitter lists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics  ;

namespace NorleZa.CurveEngine.CurveType
{
    public class LanreVanEmiterCurve : LanreVanCurve 
    {

        public LanreVanEmiterCurve() 
        {

            AllwayDraw = true;
            AllowAddPoint = false;
            m_curveType = LanreVanCuvreType.LINE;
            m_represent = LanreVanCuvreRepresent.PERSONNAL;
        }

        /// <summary>
        /// The base constructor runs createCurve, which sets AllowAddPoint to true and adds the
        /// start and end points before this body turns adding off, so those two points remain.
        /// </summary>
        public LanreVanEmiterCurve(ParticleSystem.ParticleEmiter emit, Color color)
            : base (emit, color)
        {
            AllwayDraw = true;
            AllowAddPoint = false;
             m_curveType = LanreVanCuvreType.LINE;
             m_represent = LanreVanCuvreRepresent.PERSONNAL;
        }

        public override void validate()
        {

            for (int i = 0; i < m_CurvePoint.Count - 1; i++)
            {
                
                if (m_CurvePoint[i].realpositionFloat.X > m_CurvePoint[i + 1].realpositionFloat.X)
                {
                    
                        LanreVanCurvePoint old = m_CurvePoint[i + 1];
                        m_CurvePoint[i + 1] = m_CurvePoint[i];

                        m_CurvePoint[i] = old;
                   
                  
               }
            }

            // Index 1 is treated as the end point and is given the start point's value, keeping
            // the line level.
            m_CurvePoint[1].realpositionFloat = new Vector2(m_CurvePoint[1].realpositionFloat.X, m_CurvePoint[0].realpositionFloat.Y);

            if (m_CurvePoint[0].realpositionFloat.X < 0)
            {
                m_CurvePoint[0].realpositionFloat = new Vector2(0, m_CurvePoint[0].realpositionFloat.Y);
            }


            if (m_CurvePoint[1].realpositionFloat.X > m_emiter.m_parent.dure)
            {
                m_CurvePoint[1].realpositionFloat = new Vector2(m_emiter.m_parent.dure, m_CurvePoint[0].realpositionFloat.Y);
            }

            m_emiter.startTime = m_CurvePoint[0].realpositionFloat.X;
            m_emiter.endTime = m_CurvePoint[1].realpositionFloat.X;


            // Each curve the emitter lists is revalidated and has its draw list rebuilt once the
            // emitter's times have changed.
            foreach (LanreVanCurve c in m_emiter.getCurveList())
            {
                c.validate();
                c.GetPointList();
            }

            
        }
    }
}
