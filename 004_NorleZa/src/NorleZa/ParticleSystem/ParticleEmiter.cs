/*
 * Implements a particle emitter that keeps a list of live particles, spawns new ones inside a
 * start/end time window, ages and removes them, and draws them with a blend mode picked from
 * FusionType. createmiter builds nine property curves (scale X/Y, position X/Y, rotation, alpha,
 * red, green, blue) and gathers them in m_curves. Changing particleLifeTime rescales every curve,
 * and save samples the curves through createBoundingBox to store a bounding rectangle in
 * primitive. simulateTimeSpan and SystemSimilate rebuild state for a given frame by replaying
 * fixed 16 ms steps of update and PaintingUpdate. After loading, BindParent finds the owning
 * system by parentUniqueId and registers the emitter with it again.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using NorleZa.CurveEngine.CurveType;
using NorleZa.ParticleEngine;
using ToMapEditor.Xna;

#endregion

namespace NorleZa.ParticleSystem
{

    /// <summary>
    /// SetRenderState treats PREMUL, MDL_PREMULTIPLIED_ALPHA and Premultiplied as one blend setup,
    /// and ADD and ADDITIVE as another; PREMUL is 0, so it is the default value.
    /// </summary>
    public enum FusionType { PREMUL = 0, ALPHA, ADD, ADDITIVE, MDL_PREMULTIPLIED_ALPHA, Premultiplied };
    /// <summary>
    /// m_parent is not serialized; after loading, the link to the owning system is rebuilt from
    /// parentUniqueId in BindParent.
    /// </summary>
    [Serializable()]
    public class ParticleEmiter : ParticleBaseItem
    {


        [XmlIgnore()]
        [Browsable(false)]
        public bool m_Selectable { get; set; }
        [XmlIgnore()]
        [Browsable(false)]
        public string Tag { get; set; }

        /// <summary>
        /// True only while simulateTimeSpan or SystemSimilate run; during that time PaintingUpdate
        /// builds particles with the two-argument ParticuleInstance constructor.
        /// </summary>
        [XmlIgnore()]
        public bool SimulateUpdate = false;

        /// <summary>
        /// Backing store for primitive, filled by save from createBoundingBox.
        /// </summary>
        private Rectangle boundingRect;


        [Browsable(false)]
        public override Rectangle primitive { get => boundingRect; set => boundingRect = value; }


        [XmlIgnore()]
        public ParticleSystem m_parent;
        [XmlIgnore()]
        [Browsable(false)]
        public float rotation { get; set; }


        [XmlIgnore()]
        [Browsable(false)]
        public Vector2 realpositionFloat { get; set; }

        /// <summary>
        /// Defaults to (0.5, 0.5) through the m_rotateCenter initializer.
        /// </summary>
        [Category("world")]
        public Vector2 rotateCenter
        {
            get => m_rotateCenter;
            set => m_rotateCenter = value;
        }




        [Category("world")]
        public float RandRotateWorld { get; set; }

        [Category("world")]
        public Boolean m_linkedPos { get; set; }

        [Category("world")]
        public Boolean m_linkedColor { get; set; }

        [Category("world")]
        public bool m_linkedScale { get; set; }

        private Vector2 m_rotateCenter = new Vector2(0.5f);

        /// <summary>
        /// Hidden from the property grid; createmiter copies the parent's dure into it and into
        /// endTime.
        /// </summary>
        [Browsable(false)]
        public new float dure { get => base.dure; set => base.dure = value; }

        /// <summary>
        /// Set from parent.uniqueId in createmiter and used by both BindParent overloads to look
        /// the parent up again after loading.
        /// </summary>
        [ReadOnly(true), Category("BaseItem")]
        public Int32 parentUniqueId { get => m_parentUniqueId; set => m_parentUniqueId = value; }

        [Category("emiter")]
        public float startTime { get; set; }

        [Category("emiter")]
        public float endTime { get; set; }

        [Category("emiter")]
        public Boolean m_followParent { get; set; }

        [Category("emiter")]
        public Boolean m_followParentRoation { get; set; }

        [Category("emiter")]
        public FusionType m_fusionType { get; set; }



        [Category("ParticleList")]
        public float ParticlePerFrame { get; set; }

        [Category("ParticleList")]
        public float MaxParticleCount { get; set; }

        private Int32 m_parentUniqueId;

        /// <summary>
        /// Number of columns in the sprite sheet. The setter recomputes realSpriteSize.X with
        /// integer division only when a texture is loaded, otherwise loadSprite does it later; for
        /// example 256 px across 4 columns gives 64. The value must not be zero once a sprite is
        /// loaded.
        /// </summary>
        [Category("ParticleAnime")]
        public int WidthCount
        {
            get => m_widthCount;
            set
            {
                m_widthCount = value;
                if (m_sprite == null)
                    return;
                realSpriteSize.X = m_sprite.Width / value;
            }
        }

        /// <summary>
        /// Number of rows in the sprite sheet, handled the same way as WidthCount but for
        /// realSpriteSize.Y.
        /// </summary>
        [Category("ParticleAnime")]
        public int HeigthCount
        {
            get => m_heigthCount;
            set
            {
                m_heigthCount = value;
                if (m_sprite == null)
                    return;
                realSpriteSize.Y = m_sprite.Height / value;
            }
        }



        /// <summary>
        /// Divisor GetSprite uses to turn frameTime into a cell index, so it must not be zero;
        /// createmiter sets it to 1.
        /// </summary>
        [Category("ParticleAnime")]
        public int FramRate { get; set; }

        [Category("ParticleAnime")]
        public bool loopAnim { get; set; }

        [XmlIgnore()]
        private float m_particleLifeTime;

        private int m_widthCount;
        private int m_heigthCount;
        private Vector2 realSpriteSize;

        /// <summary>
        /// Live particles: PaintingUpdate appends them and update removes those flagged ToRemove.
        /// </summary>
        [XmlIgnore()]
        public List<ParticuleInstance> particleList;


        /// <summary>
        /// Countdown in milliseconds before another spawn is allowed; PaintingUpdate subtracts the
        /// elapsed time and resets it to frameLimit after a spawn.
        /// </summary>
        [XmlIgnore()]
        public float lastFrameSpaw;

        /// <summary>
        /// The nine curves in a fixed order, built in createmiter and rebuilt by createCurveList;
        /// getCurveList returns this list.
        /// </summary>
        [XmlIgnore()]
        public List<LanreVanCurve> m_curves;

        [XmlIgnore()]
        public LanreVanCurve m_ScaleXCurve;

        [XmlIgnore()]
        public LanreVanCurve m_ScaleYCurve;

        [XmlIgnore()]
        public LanreVanCurve m_PositionXCurve;

        [XmlIgnore()]
        public LanreVanCurve m_PositionYCurve;

        [XmlIgnore()]
        public LanreVanCurve m_RedCurve;

        [XmlIgnore()]
        public LanreVanCurve m_GreenCurve;

        [XmlIgnore()]
        public LanreVanCurve m_BlueCurve;

        [XmlIgnore()]
        public LanreVanCurve m_AlphaCurve;

        [XmlIgnore()]
        public LanreVanCurve m_RotationCurve;


        [XmlIgnore()]
        public float currentRotation;


        /// <summary>
        /// The setter keeps only the last path segment, split on backslash and on the platform
        /// separator, and stores it under "sprites\\", so "C:\\art\\fire.png" becomes
        /// "sprites\\fire.png". Clearing m_sprite makes the next draw, save or bounding-box call
        /// reload the texture.
        /// </summary>
        [Category("emiter"), Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string sprite
        {

            get => filename;
            set
            {
                string[] splip = value.Split(new char[] { '\\', System.IO.Path.DirectorySeparatorChar });
                string fileShortName = splip[splip.Length - 1];
                filename = "sprites\\" + fileShortName;
                m_sprite = null;
            }

        }


        /// <summary>
        /// A value of zero is ignored. Otherwise every curve gets the ratio new/old through
        /// LifeChangeOffset and is then validated, so going from 1000 to 2000 passes 2. When the
        /// old lifetime is 0 the ratio is 1.
        /// </summary>
        [Category("ParticleList")]
        public float particleLifeTime
        {
            get => m_particleLifeTime;
            set
            {
                if (value == 0)
                    return;
                float changingPercentage = m_particleLifeTime == 0 ? 1f : value / m_particleLifeTime;
                m_particleLifeTime = value;
                foreach (LanreVanCurve curve in getCurveList())
                {
                    curve.LifeChangeOffset(changingPercentage);
                    curve.validate();
                }
            }
        }

        /// <summary>
        /// Copied into lastFrameSpaw after each spawn; 0 lets PaintingUpdate spawn on every call.
        /// </summary>
        [Category("ParticleList")]
        public float frameLimit // Specifie minimal time between two particle spawn
        { get; set; }


        [XmlIgnore()]
        public Texture2D m_sprite;

        [XmlIgnore()]
        private string filename;

        /// <summary>
        /// update calls GetPointList on this curve every step; BindParent replaces it with a new
        /// white curve.
        /// </summary>
        [XmlIgnore()]
        public LanreVanCurve PersonalCurve;

        public ParticleEmiter()
        {
            createmiter(null);
        }

        public ParticleEmiter(ParticleSystem parent)
        {
            createmiter(parent);
        }


        /// <summary>
        /// Shared by both constructors. particleLifeTime is assigned before any curve exists, so
        /// that assignment rescales nothing. With no parent, dure is 0 and the assignment is
        /// ignored, which leaves the lifetime at 0. Each curve gets a distinct power-of-two
        /// ValidateCode.
        /// </summary>
        public void createmiter(ParticleSystem parent)
        {
            loopAnim = true;
            m_linkedPos = false;
            m_linkedColor = false;
            m_linkedScale = false;

            m_fusionType = FusionType.PREMUL;
            particleList = new List<ParticuleInstance>();

            m_curves = new List<LanreVanCurve>();
            m_parent = parent;
            this.name = "NoNameEmiter";
            this.startTime = 0;
            if (parent != null)
            {
                this.dure = this.endTime = parent.dure;
                m_parentUniqueId = parent.uniqueId;
            }
            else
                this.dure = this.endTime = 0;


            this.ParticlePerFrame = 1;
            this.MaxParticleCount = 1;
            this.particleLifeTime = this.dure;
            this.frameLimit = 0;
            this.lastFrameSpaw = 0;


            PersonalCurve = new LanreVanEmiterCurve(this, Color.MistyRose);
            PersonalCurve.m_represent = LanreVanCuvreRepresent.PERSONNAL;


            // Both scale curves start at 100 at time 0 and are drawn as lines; their point lists
            // are rebuilt right after they are configured.
            m_ScaleXCurve = new LanreVanCurve(this, new Color(0, 127, 14, 255));
            m_ScaleXCurve.ValidateCode = 64;
            m_ScaleXCurve.m_CurvePoint[0].realpositionFloat = new Vector2(0, 100);
            m_ScaleXCurve.m_curveType = LanreVanCuvreType.LINE;
            m_ScaleXCurve.m_represent = LanreVanCuvreRepresent.SCALE_X;
            m_ScaleXCurve.GetPointList();

            m_ScaleYCurve = new LanreVanCurve(this, new Color(255, 216, 0, 255));
            m_ScaleYCurve.m_CurvePoint[0].realpositionFloat = new Vector2(0, 100);
            m_ScaleYCurve.m_curveType = LanreVanCuvreType.LINE;
            m_ScaleYCurve.ValidateCode = 256;
            m_ScaleYCurve.GetPointList();
            m_ScaleYCurve.m_represent = LanreVanCuvreRepresent.SCALE_Y;

            m_PositionXCurve = new LanreVanCurve(this, new Color(0, 255, 255, 255));
            m_PositionXCurve.ValidateCode = 32;
            m_PositionXCurve.m_represent = LanreVanCuvreRepresent.POSITION_X;

            m_PositionYCurve = new LanreVanCurve(this, new Color(255, 0, 220, 255));
            m_PositionYCurve.ValidateCode = 128;
            m_PositionYCurve.m_represent = LanreVanCuvreRepresent.POSITION_Y;


            m_AlphaCurve = new LanreVanColorCurve(this, new Color(0, 0, 0, 255));

            m_AlphaCurve.ValidateCode = 1;
            m_AlphaCurve.m_represent = LanreVanCuvreRepresent.ALPHA;

            m_BlueCurve = new LanreVanColorCurve(this, new Color(0, 0, 255, 255));
            m_BlueCurve.ValidateCode = 2;
            m_BlueCurve.m_represent = LanreVanCuvreRepresent.BLUE;

            m_RedCurve = new LanreVanColorCurve(this, new Color(255, 0, 0, 255));
            m_RedCurve.ValidateCode = 8;
            m_RedCurve.m_represent = LanreVanCuvreRepresent.RED;

            m_GreenCurve = new LanreVanColorCurve(this, new Color(0, 255, 0, 255));
            m_GreenCurve.ValidateCode = 4;
            m_GreenCurve.m_represent = LanreVanCuvreRepresent.GREEN;

            // The rotation curve alone gets a drawRatio of 50.
            m_RotationCurve = new LanreVanCurve(this, new Color(255, 106, 0, 255));
            m_RotationCurve.m_represent = LanreVanCuvreRepresent.ROTATION;
            m_RotationCurve.ValidateCode = 16;
            m_RotationCurve.drawRatio = 50;

            m_curves.Add(m_ScaleXCurve);
            m_curves.Add(m_ScaleYCurve);
            m_curves.Add(m_PositionXCurve);
            m_curves.Add(m_PositionYCurve);
            m_curves.Add(m_RotationCurve);
            m_curves.Add(m_AlphaCurve);
            m_curves.Add(m_RedCurve);
            m_curves.Add(m_GreenCurve);
            m_curves.Add(m_BlueCurve);

            // Runs while m_sprite is still null, so the count setters leave realSpriteSize alone;
            // this gives a single-cell sheet and a non-zero divisor for GetSprite.
            FramRate = WidthCount = HeigthCount = 1;
        }


        /// <summary>
        /// Sets the default texture, so loadSprite, which runs only when m_sprite is null, is
        /// skipped until sprite is set again.
        /// </summary>
        public void initialise()
        {
            m_sprite = ParticleControler.Instance.m_DefaultSprite;
        }



        /// <summary>
        /// Works out the cell index as frameTime / FramRate with integer division. When looping is
        /// off and the index passes the last cell, the bottom-right cell is returned. Otherwise the
        /// index wraps and is split into row = index / columns and column = index % columns. For a
        /// 4×2 sheet with FramRate 50, frameTime 275 gives index 5, which returns (1, 1); without
        /// looping, frameTime 400 gives index 8, which returns (3, 1).
        /// </summary>
        public Vector2 GetSprite(int frameTime)
        {
            int currentImage = frameTime / FramRate;

            if (!loopAnim && currentImage >= m_widthCount * m_heigthCount)
            {
                return new Vector2(m_widthCount - 1, m_heigthCount - 1);
            }

            currentImage %= m_widthCount * m_heigthCount;
            int y = currentImage / m_widthCount;
            int currentImageY = y;
            int currentImageX = currentImage % m_widthCount;
            return new Vector2(currentImageX, currentImageY);
        }

        /// <summary>
        /// Replaces the list with one simulation-mode particle and runs currentFrame + 1 steps of
        /// 16 ms with no spawning. The particle ages 16 per step, clamped to particleLifeTime, so
        /// currentFrame 9 gives age 160. getParentParam is then called on that particle.
        /// </summary>
        public void simulateTimeSpan(int currentFrame)
        {
            SimulateUpdate = true;
            particleList.Clear();
            ParticuleInstance particle = new ParticuleInstance(this, true);
            particleList.Add(particle);

            particle.m_rotatWorld = 0;
            for (int i = 0; i < currentFrame + 1; i++)
            {
                this.update(16 / 1000f);
                particle.m_age += 16f;
                particle.m_age = MathHelper.Clamp(particle.m_age, 0, particleLifeTime);
            }
            particle.getParentParam();

            SimulateUpdate = false;
        }

        /// <summary>
        /// Clears particles and the spawn countdown, then replays steps 0 to currentFrame. Steps
        /// whose time i*16 is before startTime are skipped; for example, with startTime 100 the
        /// first step that runs is i = 7, at 112 ms. The spawn window in PaintingUpdate is still
        /// checked against the controller's m_currentDrawTime, not the loop time.
        /// </summary>
        public void SystemSimilate(int currentFrame)
        {
            SimulateUpdate = true;
            lastFrameSpaw = 0;
            particleList.Clear();
            for (int i = 0; i < currentFrame + 1; i++)
            {
                if (i * 16f < startTime)
                    continue;
                this.update(16 / 1000f);
                this.PaintingUpdate(16 / 1000f);
            }
            SimulateUpdate = false;
        }

        /// <summary>
        /// Draws the existing particles only while the controller's current draw time lies within
        /// [startTime, endTime], clamping each particle's age to the lifetime. It does not call
        /// SetRenderState, so whatever blend state is already active applies.
        /// </summary>
        public override void TimeLineForceDraw()
        {
            lastFrameSpaw = 0;
            ParticleControler.Instance.getCurrentKeyFrame();
            float cureentClip = ParticleControler.Instance.m_currentDrawTime;
            if
                (cureentClip < startTime || cureentClip > endTime)
            {
                return;
            }

            float time = 0;
            foreach (ParticuleInstance item in particleList)
            {
                item.draw();
                time += frameLimit;
                item.m_age = MathHelper.Clamp(item.m_age, 0, particleLifeTime);
            }
        }





        public override void draw()
        {
            draw(Vector2.Zero);
        }


        /// <summary>
        /// Loads the texture lazily, applies the blend state, selects the render type on the shared
        /// quad renderer, then counts and draws each particle.
        /// </summary>
        public override void draw(Vector2 offset)
        {
            if (m_sprite == null)
                loadSprite();


            SetRenderState();
            TexQuadRenderer tqr = ParticleSystemeRenderer.Instance.m_tqr;

            tqr.SelectRenderType(true);
            foreach (ParticuleInstance item in particleList)
            {
                ParticleSystemeRenderer.Instance.m_NbTiculesLiving++;
                item.draw();
            }
        }

        /// <summary>
        /// An empty filename falls back to the default sprite. With an empty workspace the filename
        /// is used as is; otherwise it is combined with the workspace path. Backslashes become the
        /// platform separator before loading, and the cell size is then recomputed, which needs
        /// non-zero row and column counts.
        /// </summary>
        public void loadSprite()
        {
            if (string.IsNullOrEmpty(filename))
            {
                m_sprite = ParticleControler.Instance.m_DefaultSprite;
                return;
            }

            string fullpath = "";
            //on ne travaille pas sur un éditeur
            if (ParticleControler.Instance.m_Form.currentWorkspace.CompareTo("") == 0)
                fullpath = filename;
            else
                fullpath = System.IO.Path.Combine(ParticleControler.Instance.m_Form.currentWorkspace, filename);

            m_sprite = Texture2D.FromFile(ParticleControler.Instance.GDC.GraphicsDevice, fullpath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            realSpriteSize.Y = m_sprite.Height / m_heigthCount;
            realSpriteSize.X = m_sprite.Width / m_widthCount;
        }

        /// <summary>
        /// Walks the list backwards so RemoveAt does not shift particles that are still to be
        /// visited.
        /// </summary>
        public override void update(float elapsedTime)
        {
            PersonalCurve.GetPointList();
            for (int i = particleList.Count - 1; i >= 0; i--)
            {
                particleList[i].update(elapsedTime);
                if (particleList[i].ToRemove)
                {
                    particleList.RemoveAt(i);
                }
            }
        }



        /// <summary>
        /// Spawns only when the countdown has run out and the draw time is strictly between
        /// startTime and endTime. Up to ParticlePerFrame particles are added, each only while the
        /// count is below MaxParticleCount; with 3 per frame, a maximum of 5 and 4 live particles,
        /// exactly one is added.
        /// </summary>
        public override void PaintingUpdate(float elapsedTime)
        {
            lastFrameSpaw -= elapsedTime * 1000f;
            if (lastFrameSpaw > 0 || ParticleControler.Instance.m_currentDrawTime >= endTime || ParticleControler.Instance.m_currentDrawTime <= startTime)
                return;
            for (int i = 0; i < ParticlePerFrame; i++)
            {
                if (particleList.Count < MaxParticleCount)
                {
                    if (SimulateUpdate)
                        particleList.Add(new ParticuleInstance(this, true));
                    else
                        particleList.Add(new ParticuleInstance(this));
                    lastFrameSpaw = frameLimit;
                }
            }

        }




        public override ParticleSystem getSystem()
        {
            return m_parent;
        }

        public override List<LanreVanCurve> getCurveList()
        {
            return m_curves;
        }

        /// <summary>
        /// Clearing the countdown lets the next PaintingUpdate spawn at once.
        /// </summary>
        public void resetDraw()
        {
            lastFrameSpaw = 0;
            particleList.Clear();
        }

        /// <summary>
        /// Each live particle reloads its parameters from this emitter through getParentParam.
        /// </summary>
        public void ResetParamsToInstance()
        {
            foreach (ParticuleInstance particle in particleList)
            {
                particle.getParentParam();
            }
        }

        /// <summary>
        /// If no system matches the stored id, a message box is shown and m_parent stays null. On
        /// success the emitter is appended to the parent's m_emiters without a duplicate check, so
        /// calling this twice registers it twice. A new white personal curve is then created and
        /// validated.
        /// </summary>
        public void BindParent()
        {
            m_parent = ParticleControler.Instance.getSystemById(this.m_parentUniqueId);
            if (m_parent == null)
            {
                MessageBox.Show("System not found, check All of them!!!");
                return;
            }
            m_parent.m_emiters.Add(this);

            PersonalCurve = new LanreVanEmiterCurve(this, Color.White);
            PersonalCurve.validate();
        }

        /// <summary>
        /// Same as the other overload, except the system is searched for in the given list.
        /// </summary>
        public void BindParent(List<ParticleSystem> lsys)
        {
            m_parent = ParticleControler.Instance.getSystemById(this.m_parentUniqueId, lsys);
            if (m_parent == null)
            {
                MessageBox.Show("System not found, check All of them!!!");
                return;
            }
            m_parent.m_emiters.Add(this);


            PersonalCurve = new LanreVanEmiterCurve(this, Color.White);
            PersonalCurve.validate();
        }

        /// <summary>
        /// Rebuilds m_curves in the same order as createmiter from the current curve fields, so the
        /// list follows any field that has been reassigned.
        /// </summary>
        public void createCurveList()
        {
            m_curves.Clear();
            m_curves.Add(m_ScaleXCurve);
            m_curves.Add(m_ScaleYCurve);
            m_curves.Add(m_PositionXCurve);
            m_curves.Add(m_PositionYCurve);
            m_curves.Add(m_RotationCurve);
            m_curves.Add(m_AlphaCurve);
            m_curves.Add(m_RedCurve);
            m_curves.Add(m_GreenCurve);
            m_curves.Add(m_BlueCurve);
        }


        /// <summary>
        /// The premultiplied group uses One/InverseSourceAlpha and does not set BlendFunction.
        /// ALPHA uses SourceAlpha/InverseSourceAlpha for colour. ADD keeps DestinationBlend at One,
        /// so colours accumulate. Both of the last two blend the alpha channel separately with
        /// One/InverseSourceAlpha. Any other value changes nothing.
        /// </summary>
        public void SetRenderState()
        {
            switch (m_fusionType)
            {
                case FusionType.PREMUL:
                case FusionType.MDL_PREMULTIPLIED_ALPHA:
                case FusionType.Premultiplied:
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.SourceBlend = Blend.One;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                    break;
                case FusionType.ALPHA:
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.SeparateAlphaBlendEnabled = true;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaSourceBlend = Blend.One;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
                    break;
                case FusionType.ADD:
                case FusionType.ADDITIVE:
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.SeparateAlphaBlendEnabled = true;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaSourceBlend = Blend.One;
                    ParticleControler.Instance.GDC.GraphicsDevice.RenderState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
                    break;
            }
        }
        /// <summary>
        /// Curves are validated and their point lists rebuilt before createBoundingBox samples
        /// them.
        /// </summary>
        public void save()
        {
            if (m_sprite == null)
                loadSprite();

            foreach (LanreVanCurve curve in m_curves)
            {
                curve.validate();
                curve.GetPointList();
            }
            primitive = createBoundingBox();
        }

        /// <summary>
        /// Starts from ±10000 sentinels and samples each whole time step below particleLifeTime.
        /// The larger scaled cell side, widened by the random scale spread, is multiplied by
        /// √2/200. A 128 px single-cell sprite at scale 100 therefore gives about 90.5, half the
        /// diagonal of a 128 px square. Position plus its random spread then extends the bounds.
        /// With a lifetime of 0 no sample is taken and the sentinels produce negative width and
        /// height.
        /// </summary>
        public Rectangle createBoundingBox()
        {
            float left = 10000;
            float right = -10000;
            float top = 10000;
            float bottom = -10000;

            if (m_sprite == null)
                loadSprite();

            Vector2 ScaleRand = new Vector2(m_ScaleXCurve.getRandValueAt(0), m_ScaleYCurve.getRandValueAt(0));
            Vector2 posRand = new Vector2(m_PositionXCurve.getRandValueAt(0), m_PositionYCurve.getRandValueAt(0));

            for (int i = 0; i < particleLifeTime; i++)
            {
                float a = Math.Max(m_ScaleXCurve.getValue(i) * m_sprite.Width / WidthCount - ScaleRand.X,
                   m_ScaleXCurve.getValue(i) * m_sprite.Width / WidthCount + ScaleRand.X);
                float b = Math.Max(m_ScaleYCurve.getValue(i) * m_sprite.Height / HeigthCount - ScaleRand.Y,
                    m_ScaleYCurve.getValue(i) * m_sprite.Height / HeigthCount + ScaleRand.Y);

                float maxScale = (float)Math.Max(a, b);
                maxScale *= (float)Math.Pow(2, 0.5) / 200f;

                float x = m_PositionXCurve.getValue(i);
                float y = m_PositionYCurve.getValue(i);
                left = (float)Math.Min(left, x - maxScale - posRand.X);
                right = (float)Math.Max(right, x + maxScale + posRand.X);
                top = (float)Math.Min(top, y - maxScale - posRand.Y);
                bottom = (float)Math.Max(bottom, y + maxScale + posRand.Y);

            }
            // The float bounds are truncated to whole numbers.
            Rectangle rect = new Rectangle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
            return rect;
        }
    }
}
