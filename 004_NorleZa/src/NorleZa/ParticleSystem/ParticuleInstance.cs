/*
 * Models one particle spawned by a ParticleEmiter. At birth it draws per-particle random offsets
 * for the rotation, position, scale, colour and alpha curves, plus a world rotation.
 * getParentParam then evaluates the emitter's curves at the particle's age to set position, scale,
 * rotation and tint. update or ForceUpdate advances the age in milliseconds and flags the particle
 * for removal once it passes its lifetime. draw hands the computed state to the shared
 * TexQuadRenderer, picking a sprite-sheet cell from the age. getAABB derives a rotated bounding
 * rectangle from the same position and scale. All curve data lives in the parent emitter, so
 * m_parent must be set before any of this runs.
 */
using System;
using System.Linq;
using NorleZa.ParticleEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NorleZa.CurveEngine;
using NorleZa.CurveEngine.CurveType;
using ToMapEditor.Xna;
namespace NorleZa.ParticleSystem
{
    public class ParticuleInstance : ParticleBaseItem
    {
        /// <summary>
        /// Tint set by getParentParam with each channel clamped to 0..255; draw converts it to an
        /// XNA Color.
        /// </summary>
        public System.Drawing.Color m_teinte;

        /// <summary>
        /// Per-axis mirror sign. Each getParentParam call resets it to (1,1) and sets an axis to -1
        /// when that axis's scale comes out negative.
        /// </summary>
        public Vector2 WorldScale;

        public ParticleEmiter m_parent;


        /// <summary>
        /// Age in milliseconds, clamped after each update to the range 0 to the parent's
        /// particleLifeTime.
        /// </summary>
        public float m_age;

        public Vector2 m_position;
        public Vector2 m_scale;
        public float m_rotation;
        public float m_rotatWorld;

        /// <summary>
        /// Random offsets drawn once at birth, each from -R up to R, where R is the matching
        /// curve's getRandValueAt(0). Each is passed to that curve's getAleaRatio together with its
        /// Step value.
        /// </summary>
        public float m_aleaRot;
        public float m_aleaPosX;
        public float m_aleaPosY;
        public float m_aleaScaX;
        public float m_aleaScaY;
        public float m_aleaRed;
        public float m_aleaGre;
        public float m_aleaBlu;
        public float m_aleaAlp;

        /// <summary>
        /// Per-particle ratios taken from each curve's GetRandomRatio at birth and passed alongside
        /// the offsets above.
        /// </summary>
        public float m_aleaRotStep;
        public float m_aleaPosXStep;
        public float m_aleaPosYStep;
        public float m_aleaScaXStep;
        public float m_aleaScaYStep;
        public float m_aleaRedStep;
        public float m_aleaGreStep;
        public float m_aleaBluStep;
        public float m_aleaAlpStep;

        /// <summary>
        /// Hides the base dure. Reading returns the parent's particleLifeTime, while writing sets
        /// both the base value and the parent emitter's dure.
        /// </summary>
        public float dure
        {
            get
            {
                return m_parent.particleLifeTime;
            }
            set
            {
                base.dure = value;
                m_parent.dure = value;
            }
        }

        /// <summary>
        /// constructor of a particle
        /// </summary>
        /// <param name="parent"> parent of the particle</param>
        public ParticuleInstance(ParticleEmiter parent)
            :
            base(false)
        {
            // Must be assigned first, since the dure setter and getParentParam both dereference
            // m_parent.
            m_parent = parent;
            // getParentParam does nothing without a sprite, so the parent's sprite is loaded here
            // if it is missing.
            if (m_parent.m_sprite == null)
            {
                m_parent.loadSprite();
            }

            m_age = 0;
            // Assigning dure here also writes the lifetime into the parent emitter's dure.
            dure = m_parent.particleLifeTime;
            // This first pass runs while every offset is still zero, so it yields the plain curve
            // values.
            getParentParam();

            // The formula 2*(u*R - R/2), with u uniform in [0,1), spans -R up to R. For example, R
            // = 0.5 and u = 0.75 give 2*(0.375 - 0.25) = 0.25.
            this.m_rotatWorld = 2*(float)(ParticleControler.Instance.rand.NextDouble()*parent.RandRotateWorld-parent.RandRotateWorld/2);

            this.m_aleaAlpStep = parent.m_AlphaCurve.GetRandomRatio();
            this.m_aleaAlp = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_AlphaCurve.getRandValueAt(0) - parent.m_AlphaCurve.getRandValueAt(0) / 2);

            this.m_aleaRedStep = parent.m_RedCurve.GetRandomRatio();
            this.m_aleaRed = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_RedCurve.getRandValueAt(0) - parent.m_RedCurve.m_CurvePoint[0].RandValue/2);
            // With linked colour, green and blue reuse red's offset and ratio, so all three
            // channels shift together.
            if (m_parent.m_linkedColor)
            {
                this.m_aleaBlu = this.m_aleaGre = this.m_aleaRed;
                this.m_aleaBluStep = this.m_aleaGreStep = this.m_aleaRedStep;
            }
            else
            {
                this.m_aleaBlu = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_BlueCurve.getRandValueAt(0) - parent.m_BlueCurve.getRandValueAt(0) / 2);
                this.m_aleaGre = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_GreenCurve.getRandValueAt(0) - parent.m_GreenCurve.getRandValueAt(0) / 2);
                this.m_aleaBluStep = parent.m_BlueCurve.GetRandomRatio();
                this.m_aleaGreStep = parent.m_GreenCurve.GetRandomRatio();
            }

            this.m_aleaPosXStep = parent.m_PositionXCurve.GetRandomRatio();
            this.m_aleaPosX = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_PositionXCurve.getRandValueAt(0) - parent.m_PositionXCurve.getRandValueAt(0) / 2);
            // With linked position, Y takes X's offset and ratio, so both axes move by the same
            // random amount.
            if (m_parent.m_linkedPos)
            {
                this.m_aleaPosYStep = this.m_aleaPosXStep;
                this.m_aleaPosY = this.m_aleaPosX;
            }
            else
            {
                this.m_aleaPosYStep = parent.m_PositionYCurve.GetRandomRatio();
                this.m_aleaPosY = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_PositionYCurve.getRandValueAt(0) - parent.m_PositionYCurve.getRandValueAt(0) / 2);
            }
          

            this.m_aleaRotStep = parent.m_RotationCurve.GetRandomRatio();
            this.m_aleaRot = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_RotationCurve.getRandValueAt(0) - parent.m_RotationCurve.getRandValueAt(0) / 2);

            this.m_aleaScaXStep = parent.m_ScaleXCurve.GetRandomRatio();
            this.m_aleaScaX = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_ScaleXCurve.getRandValueAt(0) - parent.m_ScaleXCurve.getRandValueAt(0) / 2);
            // With linked scale, Y copies X's offset and ratio, so the random stretch keeps the
            // aspect ratio.
            if(m_parent.m_linkedScale)
            {
                this.m_aleaScaY = this.m_aleaScaX;
                this.m_aleaScaYStep = this.m_aleaScaXStep;
            }
            else
            {
                this.m_aleaScaYStep = parent.m_ScaleYCurve.GetRandomRatio();
                this.m_aleaScaY = 2 * (float)(ParticleControler.Instance.rand.NextDouble() * parent.m_ScaleYCurve.getRandValueAt(0) - parent.m_ScaleYCurve.getRandValueAt(0) / 2);
            }
            
            // The second pass applies the offsets just drawn, so the particle's state matches them
            // before its first update or draw.
            getParentParam();
        }

        //bush les inforation du parent dans l'instance de la particule
        public ParticuleInstance(ParticleEmiter parent, bool ForceDefaultParms)
            :
            base(false)
        {
            // When ForceDefaultParms is false, only the base is set up and every field, m_parent
            // included, keeps its default value.
            if (!ForceDefaultParms)
                return;
            m_parent = parent;
            if (m_parent.m_sprite == null)
            {
                m_parent.loadSprite();
            }

            m_age = 0;
            dure = m_parent.particleLifeTime;
            getParentParam();

            // Otherwise the steps follow the first constructor, but every random offset, ratio and
            // the world rotation are zero, so the particle follows the emitter's curves exactly.
            this.m_rotatWorld = 0f;

            this.m_aleaAlpStep = 0f;
            this.m_aleaAlp = 0f;

            this.m_aleaRedStep = 0f;
            this.m_aleaRed = 0f;
            if (m_parent.m_linkedColor)
            {
                this.m_aleaBlu = this.m_aleaGre = this.m_aleaRed;
                this.m_aleaBluStep = this.m_aleaGreStep = this.m_aleaRedStep;
            }
            else
            {
                this.m_aleaBlu = 0f;
                this.m_aleaGre = 0f;
                this.m_aleaBluStep = 0f;
                this.m_aleaGreStep = 0f;
            }

            this.m_aleaPosXStep = 0f;
            this.m_aleaPosX = 0f;
            if (m_parent.m_linkedPos)
            {
                this.m_aleaPosYStep = this.m_aleaPosXStep;
                this.m_aleaPosY = this.m_aleaPosX;
            }
            else
            {
                this.m_aleaPosYStep = 0f;
                this.m_aleaPosY = 0f;
            }


            this.m_aleaRotStep = 0f;
            this.m_aleaRot = 0f;

            this.m_aleaScaXStep = 0f;
            this.m_aleaScaX = 0f;
            if (m_parent.m_linkedScale)
            {
                this.m_aleaScaY = this.m_aleaScaX;
                this.m_aleaScaYStep = this.m_aleaScaXStep;
            }
            else
            {
                this.m_aleaScaYStep = 0f;
                this.m_aleaScaY = 0f;
            }

            
        }


        public override void draw()
        {
           this.draw(Vector2.Zero);
        }

        public override void draw(Vector2 offset)
        {


            //get a TexQuad renderer - it does all the work to draw a sprite
            base.draw();
            // base.draw() runs first. The renderer is a shared instance, so each value set below
            // overwrites whatever the previous particle left on it.
            TexQuadRenderer r = ParticleSystemeRenderer.Instance.m_tqr;


            // The sprite frame advances every 16 ms of age; at m_age 100 the frame index is
            // (int)(100/16) = 6.
            Vector2 WrappedSprite = m_parent.GetSprite((int)(m_age/16));
            // The value from GetSprite divided by the column and row counts gives the texture
            // offset. In a 4 by 2 sheet, (1,1) maps to (0.25, 0.5), and each cell spans (0.25,
            // 0.5).
            Vector2 vWrap = new Vector2(m_parent.WidthCount, m_parent.HeigthCount);
            Texture2D sTexture = m_parent.m_sprite;

            r.worldScaleVector = WorldScale;
            //set the region of the texture that you want to draw with
            r.m_offset = WrappedSprite / vWrap;
             //Take a sprite from a wrap image sprite
            r.m_wrapRatio = new Vector2(1f / m_parent.WidthCount, 1f / m_parent.HeigthCount);

           
            
            
            r.m_color = new Color(m_teinte.R,m_teinte.G,m_teinte.B,m_teinte.A);

            //specify the texture



            r.Texture = sTexture;

            // The pivot is multiplied by WorldScale, so a mirrored axis mirrors the pivot as well.
            r.rotateCenter = m_parent.rotateCenter * WorldScale;
            //renders a texture based on the width and height of the region (Not the texture!)
            r.Width = (int)(m_scale.X / vWrap.X);
            // m_scale covers the whole sheet, so dividing by the counts gives one cell's on-screen
            // size; a 512-wide scale with 4 columns draws 128 wide.
            r.Height = (int)(m_scale.Y / vWrap.Y);

            r.rotation = m_rotation;
            //specify the position to draw this quad on screen
            Vector3 posi = new Vector3(m_position.X, m_position.Y, 0);
            r.Position = posi;
            
            r.Draw(isSelected);




           

           
        }

        public override void update(float elapsedTime)
        {

            // While the timeline drives drawing, ordinary updates are skipped and the age stays
            // frozen. ForceUpdate does the same work without this check.
            if (ParticleControler.Instance.m_timeLineDraw)
                return;

            // Parameters are computed from the age before it advances, so this frame's values use
            // the previous age.
            getParentParam();

            // elapsedTime is in seconds and the age in milliseconds. With lifetime 1000, age 990
            // and elapsed 0.016, the age becomes 1006, which passes dure and flags removal; the
            // clamp then pulls the age back to 1000.
            m_age += elapsedTime * 1000;
            if (m_age > dure)
            {
                this.ToRemove = true;
            }
            m_age = MathHelper.Clamp(m_age, 0f, m_parent.particleLifeTime);
            
         

           
           
        }

        /// <summary>
        /// Same steps as update but without the timeline check, so the particle advances even
        /// during timeline drawing.
        /// </summary>
        public void ForceUpdate(float elapsedTime)
        {
            getParentParam();

            m_age += elapsedTime * 1000;
            if (m_age > dure)
            {
                this.ToRemove = true;
            }
            m_age = MathHelper.Clamp(m_age, 0f, m_parent.particleLifeTime);
        }

        public void getParentParam()
        {
            // Sizes cannot be derived without a sprite, so nothing is recomputed and the previous
            // state stays.
            if (m_parent.m_sprite== null)
                return;
            float ratio;
            // Fraction of life used, from 0 at birth to 1 at the end, because the age is clamped
            // to the lifetime. It is passed to every getAleaRatio call.
            ratio = m_age / ((float)m_parent.particleLifeTime);

            this.WorldScale = Vector2.One;
            float AleaRot = m_parent.m_RotationCurve.getAleaRatio(m_aleaRot, m_aleaRotStep, ratio,m_age);
            // The world rotation is subtracted here, which matches the rotation applied to the
            // position below.
            this.m_rotation = m_parent.m_RotationCurve.getValue(m_age)- m_rotatWorld + AleaRot;

            Vector2 AleaSca =new Vector2(m_parent.m_ScaleXCurve.getAleaRatio(m_aleaScaX, m_aleaScaXStep, ratio, m_age), m_parent.m_ScaleYCurve.getAleaRatio(m_aleaScaY, m_aleaScaYStep, ratio, m_age));
            // Curve values act as percentages of the texture's pixel size; a 256-wide texture with
            // curve value 50 and zero offset gives 128.
            this.m_scale = new Vector2(m_parent.m_sprite.Width * 0.01f * (m_parent.m_ScaleXCurve.getValue(m_age)+AleaSca.X),
                                          m_parent.m_sprite.Height * 0.01f * (m_parent.m_ScaleYCurve.getValue(m_age)+AleaSca.Y));

            // A negative scale becomes a mirror flag in WorldScale, and the multiply below makes
            // the size positive again, so -128 gives WorldScale.X -1 and m_scale.X 128.
            if (this.m_scale.X < 0)
                this.WorldScale.X = -1f;
            if (this.m_scale.Y < 0)
                this.WorldScale.Y = -1f;

            this.m_scale = this.m_scale * this.WorldScale;

            Vector2 Pos = new Vector2(m_parent.m_PositionXCurve.getValue(m_age), m_parent.m_PositionYCurve.getValue(m_age));
            Vector2 AleaPos = new Vector2(m_parent.m_PositionXCurve.getAleaRatio(m_aleaPosX, m_aleaPosXStep, ratio, m_age), m_parent.m_PositionYCurve.getAleaRatio(m_aleaPosY, m_aleaPosYStep, ratio, m_age));
            Pos += AleaPos;

            // The pivot offset is minus rotateCenter, or rotateCenter minus 1 on a mirrored axis;
            // with rotateCenter.X 0.25 that is -0.25 normally and -0.75 when mirrored.
            Vector2 test = -m_parent.rotateCenter;
            if (this.WorldScale.Y < 0)
                test.Y = m_parent.rotateCenter.Y - 1;
            if (this.WorldScale.X < 0)
                test.X = m_parent.rotateCenter.X - 1;



            // The pivot offset is scaled by the full sheet size, then divided by the cell counts
            // to fit one cell. The curve position is rotated by minus m_rotatWorld, in radians as
            // Math.Cos takes them. With m_rotatWorld 0, only the pivot offset is added.
            Vector2 posRotate = test * this.m_scale;
            this.m_position = new Vector2((float)(Pos.X * Math.Cos(this.m_rotatWorld) + Pos.Y * Math.Sin(this.m_rotatWorld) + posRotate.X /  m_parent.WidthCount),
                                            (float)(Pos.Y * Math.Cos(this.m_rotatWorld) - Pos.X * Math.Sin(this.m_rotatWorld) + posRotate.Y / m_parent.HeigthCount));




            // Each channel offset is evaluated through its own curve's getAleaRatio.
            float rouge = m_parent.m_RedCurve.getAleaRatio(m_aleaRed, m_aleaRedStep, ratio, m_age);
            float vert = m_parent.m_GreenCurve.getAleaRatio(m_aleaGre, m_aleaGreStep, ratio, m_age);
            float alpha = m_parent.m_AlphaCurve.getAleaRatio(m_aleaAlp, m_aleaAlpStep, ratio, m_age);
            float bleu = m_parent.m_BlueCurve.getAleaRatio(m_aleaBlu, m_aleaBluStep, ratio, m_age);


            // For alpha, the alpha offset computed just above is added.
            int alph = (int)(m_parent.m_AlphaCurve.getValue(m_age)+alpha);
            // Each channel is its curve value plus its offset, truncated to an int and clamped to
            // 0..255; a red curve of 250 with offset 12 gives 262, stored as 255.
            alph = (int)MathHelper.Clamp(alph, 0f, 255f);

            int r = (int)(m_parent.m_RedCurve.getValue(m_age) + rouge); 
            r = (int)MathHelper.Clamp(r, 0f, 255f);

            int g = (int)(m_parent.m_GreenCurve.getValue(m_age) + vert); 
            g = (int)MathHelper.Clamp(g, 0f, 255f);

            int b = (int)(m_parent.m_BlueCurve.getValue(m_age) + bleu); 
            b = (int)MathHelper.Clamp(b, 0f, 255f);


            // Stored as a System.Drawing colour with alpha first; draw turns it into an XNA Color.
            this.m_teinte = 
                System.Drawing.Color.FromArgb((int)MathHelper.Clamp(alph, 0f, 255f),
                    (int)MathHelper.Clamp(r, 0f, 255f),
                    (int)MathHelper.Clamp(g, 0f, 255f),
                    (int)MathHelper.Clamp(b, 0f, 255f));

           
        }

        public override Rectangle getAABB()
        {
            // Unrotated box taken from the position and the current scale. Integer division places
            // the centre at x + w/2 and y + h - h/2, with each half rounded down.
            Rectangle res = new Rectangle((int)m_position.X, (int)m_position.Y, (int)this.m_scale.X, (int)this.m_scale.Y);
            int w = res.Width, h = res.Height;
            int nx = res.X;
            int ny = res.Y + h;
            Vector2 point = new Vector2(nx + w / 2, ny - h / 2);// point définifant le centre du rectangle dans le monde
    

            // on crée le nouveau rectangle
            res.Width = (int)(Math.Abs(Math.Cos(m_rotation) * w) + Math.Abs(Math.Sin(m_rotation) * h));
            // Together with the width above, the rotated box measures |cos|w + |sin|h by |cos|h +
            // |sin|w; for w 100 and h 50 at a quarter turn, that is about 50 by 100.
            res.Height = (int)(Math.Abs(Math.Cos(m_rotation) * h) + Math.Abs(Math.Sin(m_rotation) * w));
            // The left edge is the centre minus half the rotated width.
            res.X = (int)(point.X - Math.Abs(Math.Cos(m_rotation) * w) / 2 - Math.Abs(Math.Sin(m_rotation) * h) / 2);
            // The top is the centre plus half the rotated height, with the sign then flipped, so Y
            // is in a space negated relative to m_position.
            res.Y = (int)(point.Y + Math.Abs(Math.Cos(m_rotation) * h) / 2 + Math.Abs(Math.Sin(m_rotation) * w) / 2) * -1;
            return res;
        }



    }
}
