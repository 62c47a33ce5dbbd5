/*
 * Holds an editable curve of (time, value) control points tied to a particle emitter, and turns it
 * into a draw list that is both rendered and sampled. Control points live in m_CurvePoint, and
 * GetPointList (also reached through update) rebuilds m_DrawList from them, either as a flat line
 * at the first point's value or as a Catmull-Rom polyline. getValue reads that draw list. Edits go
 * through Add and Insert, which fold in any existing point closer than 15 time units, and validate
 * then reorders neighbours and pins the ends to 0 and the emitter's particleLifeTime. Draw renders
 * the segments, the point handles and the random band with the shared CurveRenderer quad, and
 * after XML loading BindParent reattaches the emitter, which is not serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using NorleZa.ParticleEngine;
using NorleZa.ParticleSystem;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace NorleZa.CurveEngine.CurveType
{
    /// <summary>
    /// The XmlInclude attributes let the serializer write and read the colour and emitter
    /// subclasses through this base type.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(LanreVanColorCurve))]
    [XmlInclude(typeof(LanreVanEmiterCurve))]
    public class LanreVanCurve : ParticleBaseItem
    {
        /// <summary>
        /// When true, the band drawn by drawAlea and the offset from getAleaRatio are scaled by the
        /// curve's own value read as a percentage, so a value of 50 halves them.
        /// </summary>
        public bool RandPercent;

        /// <summary>
        /// Vertical offset from the latest Draw call; getBoxs adds it when hit-testing so clicks
        /// line up with where the curve was drawn.
        /// </summary>
        public int m_offset = 0;

        /// <summary>
        /// Gates Add and Insert; when false both return without touching the points.
        /// </summary>
        public bool AllowAddPoint = true;

        /// <summary>
        /// Not serialized; BindParent restores it from m_parentUniqueId after loading.
        /// </summary>
        [XmlIgnore]
        public  ParticleEmiter m_emiter;

        public int m_parentUniqueId;

        /// <summary>
        /// Control points, ordered by time (X) after validate has run; many methods index [0] and
        /// the last element, so the list must not be empty when they run.
        /// </summary>
        [XmlIgnore]
        public List<LanreVanCurvePoint> m_CurvePoint;

        /// <summary>
        /// Rebuilt by GetPointList; for curve types other than LINE and CATMULROM it is the same
        /// list object as m_CurvePoint, so edits to one show in the other.
        /// </summary>
        [XmlIgnore]
        public List<LanreVanCurvePoint> m_DrawList;

        public Color m_color;

        /// <summary>
        /// Bit mask ANDed with the controller's drawCode; Draw skips the curve when no bit is
        /// shared, unless AllwayDraw is set.
        /// </summary>
        public int ValidateCode = 0;

        public bool AllwayDraw = false;

        public LanreVanCuvreRepresent m_represent;

        public LanreVanCuvreType m_curveType; 

        /// <summary>
        /// Vertical scale applied to values when drawing and hit-testing; getAleaRatio divides by
        /// it.
        /// </summary>
        public int drawRatio = 1;

        public LanreVanCurve()
        {
            // With no emitter, createCurve falls back to points at times 0 and 100, both with
            // value 0.
            createCurve(null,Color.White);
        }
        public LanreVanCurve(ParticleEmiter emit, Color color)
        {

            createCurve(emit, color);
            m_parentUniqueId = emit.uniqueId;
        }

        /// <summary>
        /// Resets the curve to a LINE with two control points and rebuilds the draw list; with an
        /// emitter the points sit at its startTime and endTime, truncated to int. Because Add folds
        /// in points closer than 15 units, an emitter running from 0 to 10 ends with a single
        /// point: the second Add appends (10, 0) and removes the point at 0.
        /// </summary>
        public void createCurve(ParticleEmiter emit, Color color)
        {
            m_curveType = LanreVanCuvreType.LINE;
            AllowAddPoint = true;
            m_emiter = emit;
            m_CurvePoint = new List<LanreVanCurvePoint>();
            drawRatio = 1;
            if (emit != null)
            {
                Add((int)emit.startTime , (0));
                Add((int)emit.endTime , (0));
                m_parentUniqueId = emit.uniqueId;
            }
            else
            {
                Add((0), (0.0f));
                Add((100), (0.0f));
               
            }
            m_color = color;
            ValidateCode = 0;
            AllwayDraw = false;
            RandPercent = false;
            GetPointList();

        }

        /// <summary>
        /// Maps each time from a range of offset.X to a range of offset.Y and leaves values alone;
        /// with offset (1000, 2000) a point at time 250 moves to 500.
        /// </summary>
        public void RescalePoints(Vector2 offset)
        {
            foreach (LanreVanCurvePoint p in m_CurvePoint)
            {
                float rat = p.realpositionFloat.X / offset.X;
                float result = rat * offset.Y;
                p.realpositionFloat = new Vector2(result, p.realpositionFloat.Y);
                
            }
        }


        /// <summary>
        /// Needs at least one control point for LINE and at least two for CATMULROM.
        /// </summary>
        public void GetPointList()
        {
            List<LanreVanCurvePoint> pts = new List<LanreVanCurvePoint>();

            switch (m_curveType)
            {
                
                case LanreVanCuvreType.LINE:
                    LanreVanCurvePoint _A, _B;

                    // LINE is drawn flat at the first point's value, from the first point's time
                    // to the last point's time; the values of later points are not used.
                    _A = m_CurvePoint[0];

                    pts.Add(_A);

                    _B = new LanreVanCurvePoint(this);

                    _B.realpositionFloat = (new Vector2(m_CurvePoint[m_CurvePoint.Count-1].realpositionFloat.X, m_CurvePoint[0].realpositionFloat.Y));
                    pts.Add(_B);

                    m_DrawList = pts;
                    break;
                
                case LanreVanCuvreType.CATMULROM:

                    // The phantom end points reflect the neighbour through the end point (2 * p0 -
                    // p1) to give the spline a tangent at each end; with (0,0) and (100,10) they
                    // are (-100,-10) at the start and (200,20) at the end.
                    LanreVanCurvePoint start = new LanreVanCurvePoint(this);
                    start.realpositionFloat = (m_CurvePoint[0].realpositionFloat * 2.0f - m_CurvePoint[1].realpositionFloat);
                    LanreVanCurvePoint end = new LanreVanCurvePoint(this);
                    end.realpositionFloat = (m_CurvePoint[m_CurvePoint.Count-1].realpositionFloat * 2.0f - m_CurvePoint[m_CurvePoint.Count-2].realpositionFloat);

                    // The phantoms go into m_CurvePoint itself so the loop can reach i - 1 and i +
                    // 2; they are removed again after sampling, so nothing may read m_CurvePoint
                    // in between.
                    m_CurvePoint.Insert(0, start);
                    m_CurvePoint.Insert(m_CurvePoint.Count, end);

                    // Each real segment from point i to i + 1 is sampled at t = 0, 0.25, 0.5 and
                    // 0.75; two real points give one segment and four samples, and the copy of the
                    // last point added below makes five draw points.
                    for (int i = 1; i < m_CurvePoint.Count - 2; i++)
                    {

                        for (int j = 0; j < 4; j++)
			            {
                            Vector2 pos = Vector2.CatmullRom(m_CurvePoint[i - 1].realpositionFloat, m_CurvePoint[i].realpositionFloat, m_CurvePoint[i + 1].realpositionFloat, m_CurvePoint[i + 2].realpositionFloat, (float)j * 0.25f);
                            LanreVanCurvePoint apoint = new LanreVanCurvePoint(this);
                            apoint.realpositionFloat= (pos);
                            pts.Add(apoint);
			            }

                         

                    }


                    m_CurvePoint.RemoveAt(0);
                     m_CurvePoint.RemoveAt(m_CurvePoint.Count - 1);

                       // The loop never samples t = 1, so a copy of the last control point closes
                       // the polyline.
                       LanreVanCurvePoint vecEnd = (LanreVanCurvePoint)m_CurvePoint[m_CurvePoint.Count - 1].Clone();
                     pts.Add(vecEnd);


                     m_DrawList = pts;
                    break;
                default:
                    m_DrawList = m_CurvePoint;
                    break;
                    
            }

        }



        public void update()
        {
            GetPointList();
        }

        /// <summary>
        /// Draws each draw-list segment as a line quad whose box spans the segment, then the point
        /// handles and the random band; the c argument is replaced by m_color, so the colour passed
        /// in is not used.
        /// </summary>
        public void Draw(Color c, int offset)
        {
            m_offset = offset;
            if ((LanreVanCurveControler.Instance.drawCode & ValidateCode) == 0 && !AllwayDraw)
                return;

            c = m_color;
            int count = m_DrawList.Count;
                for (int i = 0; i < count-1; i++)
                {

                    int next = (i + 1) % count;
                    // orientation starts at 1 and gains 2 (mod 4) once if the segment goes right
                    // and once if its Y falls, so it ends at 1 when both or neither hold and at 3
                    // when exactly one does; Drawline receives it.
                    int orientation = 1;

                    CurveRenderer.Instance.m_tqr.Texture = LanreVanCurveControler.Instance.m_whiteSprite;

                        
                      CurveRenderer.Instance.m_tqr.m_color = c;
                   

                     Vector2 after =  m_DrawList[next].realpositionFloat;
                     Vector2 before =  m_DrawList[i].realpositionFloat;

                     after = new Vector2(m_DrawList[next].realpositionFloat.X, m_DrawList[next].realpositionFloat.Y);
                     before = new Vector2(m_DrawList[i].realpositionFloat.X, m_DrawList[i].realpositionFloat.Y);

                    float transX = Math.Abs(after.X - before.X);
                    float transY = Math.Abs(after.Y  - before.Y);

                    // Height is scaled by drawRatio, and a zero width or height is raised to 1 so
                    // the quad never has zero size.
                    transY *= drawRatio;
                    if (transY == 0)
                        transY = 1;
                    if (transX == 0)
                        transX = 1;
                    CurveRenderer.Instance.m_tqr.Width = (int)transX;

                    CurveRenderer.Instance.m_tqr.Height = (int)transY;

                    CurveRenderer.Instance.m_tqr.rotation = 0.0f;


                    Vector3 newPos = new Vector3(before.X, before.Y, 0);

                    if (after.X > before.X)
                    {
                        newPos.X = before.X;
                        orientation += 2;
                        orientation %= 4;

                    }
                    // When Y falls, the box corner takes the smaller Y so the box covers both end
                    // points.
                    if (after.Y < before.Y)
                    {
                        newPos.Y = after.Y;
                        orientation += 2;
                        orientation %= 4;
                    }

                    // A non-zero offset draws the line flattened to Y = 0 and then shifted by
                    // offset.
                    if (offset != 0)
                    {
                        newPos.Y = 0;
                    }

                    // Y is multiplied by drawRatio before offset is added, the same scaling
                    // DrawVertex and getBoxs use.
                    CurveRenderer.Instance.m_tqr.Position = (new Vector3(1, drawRatio, 1) * newPos) + (new Vector3(0,offset, 0));

                    CurveRenderer.Instance.m_tqr.Drawline(orientation);
             
                }

                DrawVertex(offset);
                drawAlea(m_color);
          
        }

        public void Draw(Color c)
        {

            Draw(c, 0);
        }

        /// <summary>
        /// Draws a square handle per control point, 10 divided by the controller's m_CurveScale on
        /// each side (scale 2 gives 5 units), centred on the point by subtracting half that size.
        /// </summary>
        public void DrawVertex(int offset)
        {
            foreach (LanreVanCurvePoint p in m_CurvePoint )
                {
                    int tw = (int)(10.0f / LanreVanCurveControler.Instance.m_CurveScale);
                    int th = (int)(10.0f / LanreVanCurveControler.Instance.m_CurveScale);


                    
                    CurveRenderer.Instance.m_tqr.m_color = new Microsoft.Xna.Framework.Graphics.Color(1.0f, 1.0f, 1.0f, 0.8f);
                   


                    CurveRenderer.Instance.m_tqr.Texture = LanreVanCurveControler.Instance.m_whiteSprite;

                    CurveRenderer.Instance.m_tqr.Width = tw;
                    CurveRenderer.Instance.m_tqr.Height = th;

                        
                    // With a non-zero offset this writes Y = 0 into the stored control point
                    // itself, not only into the drawn position, so the curve's values change.
                    if (offset != 0)
                        p.realpositionFloat = new Vector2(p.realpositionFloat.X, 0);

                    Vector3 pos = new Vector3((p.realpositionFloat.X - tw / 2), drawRatio * p.realpositionFloat.Y - th / 2 + offset, 0);
                    CurveRenderer.Instance.m_tqr.Position = pos;
                    CurveRenderer.Instance.m_tqr.Draw(p.isSelected);

                    if (p.isSelected)
                    {

                        // A selected point shows its time and its value truncated to int, placed
                        // at the point with Y negated.
                        String s = p.realpositionFloat.X.ToString() + "\n" + ((int)(p.realpositionFloat.Y)).ToString();

                        CurveRenderer.Instance.DrawString(s,(p.realpositionFloat * new Vector2(1,-1)));

                    }

                }
        }

        /// <summary>
        /// Shades the random spread around the curve. The spread runs linearly from the first
        /// point's RandValue at time 0 to the last point's at the emitter's particleLifeTime: with
        /// 10 and 20 and a lifetime of 1000, a draw point at time 500 gets 10 - (10 - 20) * 500 /
        /// 1000 = 15.
        /// </summary>
        public void drawAlea(Color c)
        {

            float valueMin = m_CurvePoint[0].RandValue;
            float valueMax = m_CurvePoint.Last().RandValue;


            // Nothing is drawn when both end spreads are zero; past this point m_emiter must be
            // set.
            if(valueMin == 0 && valueMax == 0)
                return;

          

            for (int i = 0; i < m_DrawList.Count-1; i++)
            {
                float beforeValue = valueMin - (valueMin - valueMax) * m_DrawList[i].realpositionFloat.X / m_emiter.particleLifeTime;
                float afterValue = valueMin - (valueMin - valueMax) * m_DrawList[i + 1].realpositionFloat.X / m_emiter.particleLifeTime;
                // With RandPercent, a point value of 50 and drawRatio 1, a spread of 15 becomes
                // 7.5.
                if (RandPercent)
                {
                    beforeValue = beforeValue * (m_DrawList[i].realpositionFloat.Y / 100) * drawRatio;
                    afterValue = afterValue * (m_DrawList[i + 1].realpositionFloat.Y / 100) * drawRatio;
                }
                afterValue = Math.Abs(afterValue);
                int diffX = (int)Math.Abs(m_DrawList[i + 1].realpositionFloat.X - m_DrawList[i].realpositionFloat.X);
                // The quad height is the absolute spread at the segment start, at least 1; the
                // vertex Y coordinates below are divided by it and measured from the segment
                // start.
                int diffY = (int)Math.Abs(beforeValue);

                if (diffY == 0)
                    diffY = 1;

                if (diffX == 0)
                    diffX =1;


                CurveRenderer.Instance.m_tqr.Width = diffX;

               
                CurveRenderer.Instance.m_tqr.Height = diffY;
                CurveRenderer.Instance.m_tqr.rotation = 0.0f;


                // The band uses the curve colour at 0.4 alpha.
                Color nc = new Color(m_color.R, m_color.G, m_color.B, 0.4f);
      
                CurveRenderer.Instance.m_tqr.m_color = nc;
                // The first two triangle draws reach from the curve toward +Y by afterValue; the
                // next two, built with -1 and -afterValue, mirror them toward -Y.
                VertexPositionColor[] vert = new VertexPositionColor[4];

                vert[0].Position = new Vector3(0, 0, 0);
                vert[0].Color = Microsoft.Xna.Framework.Graphics.Color.Red;
                vert[1].Position = new Vector3(0, 1, 0);
                vert[1].Color = Microsoft.Xna.Framework.Graphics.Color.Green;
                vert[2].Position = new Vector3(1, drawRatio  * (m_DrawList[i+1].realpositionFloat.Y - m_DrawList[i].realpositionFloat.Y ) / diffY, 0);
                vert[2].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;
                vert[3].Position = new Vector3(1, 1, 0);
                vert[3].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;

                CurveRenderer.Instance.m_tqr.Position = new Vector3(m_DrawList[i].realpositionFloat.X, m_DrawList[i].realpositionFloat.Y * drawRatio , 0);
                CurveRenderer.Instance.m_tqr.DrawTriangle(vert,0);


                vert = new VertexPositionColor[4];

                vert[1].Position = new Vector3(0, 0, 0);
                vert[0].Color = Microsoft.Xna.Framework.Graphics.Color.Red;
                vert[1].Position = new Vector3(0, 1, 0);
                vert[1].Color = Microsoft.Xna.Framework.Graphics.Color.Green;
                vert[0].Position = new Vector3(1, drawRatio * (m_DrawList[i + 1].realpositionFloat.Y - m_DrawList[i].realpositionFloat.Y )/  diffY, 0);
                vert[2].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;
                vert[2].Position = new Vector3(1, drawRatio * (m_DrawList[i + 1].realpositionFloat.Y - m_DrawList[i].realpositionFloat.Y + afterValue / drawRatio) / diffY, 0);
                vert[3].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;

            
                    CurveRenderer.Instance.m_tqr.Position = new Vector3(m_DrawList[i].realpositionFloat.X, m_DrawList[i].realpositionFloat.Y * drawRatio, 0);
                    CurveRenderer.Instance.m_tqr.DrawTriangle(vert,0);




                vert = new VertexPositionColor[4];

                vert[0].Position = new Vector3(0, 0, 0);
                vert[0].Color = Microsoft.Xna.Framework.Graphics.Color.Red;
                vert[1].Position = new Vector3(0, -1, 0);
                vert[1].Color = Microsoft.Xna.Framework.Graphics.Color.Green;
                vert[2].Position = new Vector3(1, drawRatio * (m_DrawList[i + 1].realpositionFloat.Y - m_DrawList[i].realpositionFloat.Y )/ diffY, 0);
                vert[2].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;
                vert[3].Position = new Vector3(1, -1, 0);
                vert[3].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;

                CurveRenderer.Instance.m_tqr.Position = new Vector3(m_DrawList[i].realpositionFloat.X, m_DrawList[i].realpositionFloat.Y * drawRatio, 0);
                CurveRenderer.Instance.m_tqr.DrawTriangle(vert,0);


                vert = new VertexPositionColor[4];

                vert[1].Position = new Vector3(0, 0, 0);
                vert[0].Color = Microsoft.Xna.Framework.Graphics.Color.Red;
                vert[1].Position = new Vector3(0, -1, 0);
                vert[1].Color = Microsoft.Xna.Framework.Graphics.Color.Green;
                vert[0].Position = new Vector3(1, drawRatio * (m_DrawList[i + 1].realpositionFloat.Y - m_DrawList[i].realpositionFloat.Y)/diffY, 0);
                vert[2].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;
                vert[2].Position = new Vector3(1, drawRatio * (m_DrawList[i + 1].realpositionFloat.Y - m_DrawList[i].realpositionFloat.Y - afterValue / drawRatio) / diffY, 0);
                vert[3].Color = Microsoft.Xna.Framework.Graphics.Color.Blue;

                CurveRenderer.Instance.m_tqr.Position = new Vector3(m_DrawList[i].realpositionFloat.X, m_DrawList[i].realpositionFloat.Y * drawRatio, 0);
                CurveRenderer.Instance.m_tqr.DrawTriangle(vert,0);
                
            }

        }


        /// <summary>
        /// LINE returns the first draw point's value for any time. Other types bisect the draw list
        /// and interpolate linearly: with draw points at X 0, 250, 500 and Y 0, 5, 10, time 300
        /// narrows to indices 1 and 2, mDelt = (300 - 250) / 250 = 0.2 and the result is 6.
        /// MathHelper.Lerp does not clamp, so times before the first X or after the last
        /// extrapolate from the end segment.
        /// </summary>
        public float getValue(float mytime)
        {
            if(m_curveType ==  LanreVanCuvreType.LINE)
                return m_DrawList[0].realpositionFloat.Y;


            int Left = 0;
            int Right = m_DrawList.Count - 1;


            getIntervalDicotomie(mytime, ref Left, ref Right);
            


            Vector2 leftVec = m_DrawList[Left].realpositionFloat;
            Vector2 rightVec = m_DrawList[Right].realpositionFloat;

            float mDelt =  (mytime- leftVec.X)/ ( rightVec.X - leftVec.X);

            float result = MathHelper.Lerp(leftVec.Y , rightVec.Y, mDelt);

                    return result;
        }

        /// <summary>
        /// Recursive bisection over m_DrawList, whose X values it expects to be ascending; it
        /// shrinks [minVal, maxVal] until the two indices are adjacent, moving minVal whenever the
        /// middle X is at or before time. A range of fewer than three indices returns unchanged.
        /// </summary>
        public void getIntervalDicotomie(float time, ref int minVal, ref int maxVal)
        {
            if (maxVal - minVal < 2)
                return;
            int vl = (maxVal + minVal) / 2;
             if (m_DrawList[vl].realpositionFloat.X <= time)
                 minVal = vl;
             else
                 maxVal = vl;
            getIntervalDicotomie(time, ref minVal, ref maxVal);

        }

        /// <summary>
        /// Multiplies every control point's time by ratio and leaves values alone, so ratio 2 moves
        /// 250 to 500; the draw list is not rebuilt here.
        /// </summary>
        public void LifeChangeOffset(float ratio)
        {
            for (int i = 0; i < m_CurvePoint.Count; i++)
            {
                Vector2 p = m_CurvePoint[i].realpositionFloat;
                m_CurvePoint[i].realpositionFloat = new Vector2(p.X * ratio, p.Y);
            }
        }

        /// <summary>
        /// Makes a single pass swapping adjacent out-of-order points, so a point can move right
        /// many slots in one call but left only one. It then pins the first point to time 0 and the
        /// last to the emitter's particleLifeTime and has the emitter reset its parameters, so
        /// m_emiter must be set and at least one point must exist.
        /// </summary>
        public virtual void validate()
        {
          
                int res = LanreVanCurveControler.Instance.drawCode & ValidateCode;
          

            for (int i = 0; i < m_CurvePoint.Count - 1; i++)
            {
                
                if (m_CurvePoint[i].realpositionFloat.X > m_CurvePoint[i + 1].realpositionFloat.X)
                {
                    
                        LanreVanCurvePoint old = m_CurvePoint[i + 1];
                        m_CurvePoint[i + 1] = m_CurvePoint[i];

                        m_CurvePoint[i] = old;
                   
                  
               }
            }

            m_CurvePoint[0].realpositionFloat = (new Vector2(0, m_CurvePoint[0].realpositionFloat.Y));
            m_CurvePoint[m_CurvePoint.Count-1].realpositionFloat = (new Vector2(m_emiter.particleLifeTime, m_CurvePoint[m_CurvePoint.Count-1].realpositionFloat.Y));

            
            m_emiter.ResetParamsToInstance();
            
        }

        /// <summary>
        /// Returns the index where a point at mytime belongs: the index of the first point after
        /// it, or of a point at exactly mytime from index 1 on. With times 0, 100, 200, a time of
        /// 150 gives 2, while a time at or before the first point or past the last gives 0.
        /// </summary>
        public int getCurrentId(float mytime)
        {
            for (int i = 0; i < m_CurvePoint.Count-1; i++)
            {
                if(m_CurvePoint[i].realpositionFloat.X < mytime && m_CurvePoint[i+1].realpositionFloat.X > mytime)
                    return i +1;
                if (m_CurvePoint[i + 1].realpositionFloat.X == mytime)
                    return i + 1;

            
            }

            return 0;

        }

        /// <summary>
        /// Finds the segment whose time range holds pos.X and compares -pos.Y with the drawn value
        /// (value * drawRatio + m_offset). Within 7.5 units, it inserts a point there on the curve,
        /// re-validates and returns true; only the first matching segment is used.
        /// </summary>
        public bool getBoxs(Vector2 pos)
        {
                    int count = m_DrawList.Count;

                       for (int i = 0; i < count-1; i++)
                       {
                           if (pos.X < m_DrawList[i].realpositionFloat.X)
                               continue;
                              
                           if (pos.X > m_DrawList[i+1].realpositionFloat.X)
                               continue;

                           float vl = getValue(pos.X);

                           if (-pos.Y > vl * drawRatio - 7.5 + m_offset && -pos.Y < vl * drawRatio + 7.5 + m_offset)
                            {
                                  int id = getCurrentId(pos.X);

                                  // The new point takes the curve's current value at the truncated
                                  // time; if a point already lies within 15 units, Insert moves
                                  // that point instead of adding one.
                                  Insert((int)pos.X, vl, id);


                                   validate();
                                return true;
                                
                            }
                       }

                      
                       return false;
        }

        /// <summary>
        /// needReplaceNode runs before the append, so it never matches the new point. A nearby
        /// older point is removed after the new one is appended, which leaves the new point at the
        /// end of the list until validate reorders it.
        /// </summary>
        public void Add(int time, float value)
        {
            if (!AllowAddPoint)
                return;

           int needreplace = needReplaceNode(time);
          
          

               LanreVanCurvePoint p = new LanreVanCurvePoint(this);
               p.realpositionFloat = new Vector2(time, value);

                m_CurvePoint.Add(p);

                if (needreplace != -1)
                    m_CurvePoint.RemoveAt(needreplace);

        }

        /// <summary>
        /// Both coordinates are truncated to int, so (50, 3.7) is added with value 3.
        /// </summary>
        public void Add(Vector2 Key)
        {
            Add((int)Key.X, (int)Key.Y);
        }



        /// <summary>
        /// Inserts at index id, which must lie in 0..Count; if a point lies within 15 units of
        /// time, that point is moved to (time, value) and nothing is added.
        /// </summary>
        public void Insert(int time, float value,int id)
        {
            if (!AllowAddPoint)
                return;

            int needreplace = needReplaceNode(time);
            
               LanreVanCurvePoint p = new LanreVanCurvePoint(this);
               p.realpositionFloat = new Vector2(time, value);
                  
                    if (needreplace != -1)
                    {
                        m_CurvePoint[needreplace].realpositionFloat = new Vector2(time, value);
                        return;
                    }

                    m_CurvePoint.Insert(id, p);

        }

        /// <summary>
        /// Same int truncation of both coordinates as Add(Vector2).
        /// </summary>
        public void Insert(Vector2 Key, int id)
        {
            Insert((int)Key.X, (int)Key.Y, id);
        }

        /// <summary>
        /// Returns the index of the first point within 15 time units, or -1. The same index is
        /// returned whether that point lies to the left or the right of the time.
        /// </summary>
        public int needReplaceNode(int point)
        {
            int i = 0;

           
            foreach(LanreVanCurvePoint p in m_CurvePoint)
            {
                // The test is strict, so a point exactly 15 units away does not match; with points
                // at 0 and 100, time 110 returns 1.
                if(Math.Abs(point - p.realpositionFloat.X) < 15.0f )
                {
                    return i;
                }
                i++;
            }

            return -1;
        }




        /// <summary>
        /// Reattaches a loaded curve: it finds the emitter by m_parentUniqueId in the given
        /// systems, stores this curve in the emitter slot picked by m_represent, then has the
        /// emitter rebuild its curve list. If no emitter is found, a message box is shown and
        /// nothing else changes; an m_represent with no case fills no slot, but createCurveList
        /// still runs.
        /// </summary>
        public void BindParent( List<ParticleSystem.ParticleSystem> lsys)
        {
            m_emiter = ParticleControler.Instance.getItemByUniqueId(m_parentUniqueId, lsys) as ParticleEmiter;
            if (m_emiter == null)
            {
                MessageBox.Show("emiter not found, check All of them!!!");
                return;
            }

            // This drops the points made by the parameterless constructor and leaves m_CurvePoint
            // empty, so methods that index [0] need points added first.
            m_CurvePoint.Clear();

            switch (m_represent)
            {
                case LanreVanCuvreRepresent.ALPHA:
                    m_emiter.m_AlphaCurve = this;
                    break;
                case LanreVanCuvreRepresent.RED:
                    m_emiter.m_RedCurve = this;
                    break;
                case LanreVanCuvreRepresent.GREEN:
                    m_emiter.m_GreenCurve = this;
                    break;
                case LanreVanCuvreRepresent.BLUE:
                    m_emiter.m_BlueCurve = this;
                    break;
                case LanreVanCuvreRepresent.ROTATION:
                    m_emiter.m_RotationCurve = this;
                    break;
                case LanreVanCuvreRepresent.SCALE_X:
                    m_emiter.m_ScaleXCurve = this;
                    break;
                case LanreVanCuvreRepresent.SCALE_Y:
                    m_emiter.m_ScaleYCurve = this;
                    break;
                case LanreVanCuvreRepresent.POSITION_X:
                    m_emiter.m_PositionXCurve = this;
                    break;
                case LanreVanCuvreRepresent.POSITION_Y:
                    m_emiter.m_PositionYCurve = this;
                    break;
                case LanreVanCuvreRepresent.PERSONNAL:
                    m_emiter.PersonalCurve = this;
                    break;

            }

                m_emiter.createCurveList();

        }

        /// <summary>
        /// Ratio of the last RandValue to the first, with a first value of zero replaced by 0.1: a
        /// first of 0 and a last of 5 give 50.
        /// </summary>
        public float GetRandomRatio()
        {

            float valueMin = m_CurvePoint[0].RandValue;
            float valueMax = m_CurvePoint.Last().RandValue;


            if (valueMin == 0.0f)
                valueMin = 0.1f;

            return valueMax / valueMin;
        }

        /// <summary>
        /// Matches GetRandomRatio's substitution: index 0 reports 0.1 instead of 0 when the last
        /// point's RandValue is non-zero.
        /// </summary>
        public float getRandValueAt(int id)
        {
            if (m_CurvePoint.Last().RandValue != 0.0f && id == 0 && m_CurvePoint[id].RandValue == 0.0f)
                return 0.1f;

            return m_CurvePoint[id].RandValue;
        }

        /// <summary>
        /// Computes m_alea * (1 - (1 - m_aleaStep) * timeRatio): with m_alea 10 and m_aleaStep 0.5
        /// it falls from 10 at timeRatio 0 to 5 at timeRatio 1. With RandPercent it is then scaled
        /// by the curve value at age as a percentage, and finally divided by drawRatio.
        /// </summary>
        public float getAleaRatio(float m_alea,float m_aleaStep, float timeRatio, float age)
        {

            float  RandOffset = m_alea - (m_alea * ((1 - m_aleaStep) * timeRatio));




            if (RandPercent)
                RandOffset *= this.getValue(age) / 100.0f;

            RandOffset /= (float)drawRatio;


            return RandOffset;

        }

    }
}
