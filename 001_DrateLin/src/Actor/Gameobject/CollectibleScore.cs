/*
 * Implements a pollen pickup that the player collects on contact. On a player hit it plays a
 * particle for its layer and a HUD particle, increments the level's pollen count, plays a world
 * sound, freezes the body and marks itself for removal. Drawing expects intialiseScoreShader to
 * have switched to the score shader first. It passes that shader a random value for each object
 * and the distance to the player.
 */
using System;

using Microsoft.Xna.Framework;

using DrateLin;
using DrateLin.Engine;
using DrateLin.Engine.Physic;
using DrateLin.Engine.Shader;

using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.Shader.Shaders;
using DrateLin.Actor.Players;


namespace DrateLin.Actor.Gameobject
{
    class CollectibleScore : GameObject
    {
        /// <summary>
        /// A value from 0 to 0.99 for each instance, sent to the shader.
        /// </summary>
        public float Myrand;
        public CollectibleScore(PhysicObject po, LevelContainer l)
            : base(po,l)
        {

        }

        public override void intialise()
        {
            base.intialise();
            // Under Box2D filtering, category 8 with mask 3 lets this fixture touch only
            // categories that have bit 1 or bit 2 set.
            m_fixture._filter.categoryBits = 8;
            m_fixture._filter.maskBits = 3;
            cSolver.m_collidWith = COLLID_WITH.PLAYER;
            cSolver.m_Restitution = COLLID_WITH.NONE;
            Myrand = FlynTools.Random.Next(0,100) / 100f ;
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
        }

        public override void OnCollide(GameObject obj)
        {
            string soundname = "polene_normal_recup_sub";
            // The ToRemove check stops a second contact, made before removal, from counting the
            // pickup twice.
            if (obj is Player && !po.ToRemove)
            {
                // The name picked here is a particle effect. INNE and SUBTILE pickups get their
                // own effect, and other pickups use the normal effect for the current vision.
                switch (po.m_vision_layer)
                {
                    default:
                        if (LevelLoader.GameContext.vision == Vision_Layer.INNE) { soundname = "polene_normal_recup_in"; }; break;
                    case Vision_Layer.INNE: soundname = "polene_inne_recup"; break;
                    case Vision_Layer.SUBTILE: soundname = "polene_subtil_recup"; break;
                }



                ParticleManager.PlayParticle(soundname, GetCenterPosition());

                ParticleManager.PlayParticle("polene_in", new Vector2(90, 200), null, 0, 3);

                LevelLoader.GameContext.CurrentLevelContext.m_currentLevelPollen++;

                playWorldSound();

                base.OnCollide(obj);
                po.m_canMove = false;
                // The static body and the ToRemove flag keep the pickup still until it is taken
                // out.
                m_body._type = Box2D.net.BodyType.Static;
                po.ToRemove = true;
            }

        }

        public void playWorldSound()
        {
            // World ids 2 to 5 each get their own sound cue, and any other id plays the default
            // Score sound.
            switch (LevelLoader.getWorldId(LevelLoader.m_levelId))
            {
                case 5: AudioEngine.PlayFx("Environnement", "ScoreDyer", false); break;
                case 4: AudioEngine.PlayFx("Environnement", "ScoreNylsA", false); break;
                case 3: AudioEngine.PlayFx("Environnement", "ScoreEwokA", false); break;
                case 2: AudioEngine.PlayFx("Environnement", "ScoreLyftA", false); break;
                default: AudioEngine.PlayFx("Environnement", "Score", false); break;

            }
        }

        /// <summary>
        /// This override is empty, so a collectible does no per-frame work and base.update is not
        /// called.
        /// </summary>
        public override void update(GameTime dt)
        {
            
        }

        public void intialiseScoreShader(RenderManager rm)
        {
            TexQuadRenderer tqr = rm.TexQuadRenderer;
            rm.ShaderManager.SwitchShader("score", "both");

            // The quad is two units larger than the primitive, and Draw moves the position back by
            // one unit to keep it centered.
            tqr.Width = po.primitive.Width + 2; tqr.Height = po.primitive.Height + 2; tqr.worldScaleVector = Vector2.One;
            tqr.rotation = angle;
            tqr.m_color = this.po.teinte;
        }

        public override void Draw(RenderManager rm)
        {
            // Nothing is drawn when the pickup is outside the camera's scaled viewport.
            if (!rm.Camera.ScaledViewport.Intersects(GetAabbBox())) return;

            // The current shader must be a CollectibleScoreShader, because the direct cast below
            // throws otherwise.
            TexQuadRenderer tqr = rm.TexQuadRenderer;

            ((CollectibleScoreShader)rm.ShaderManager.m_currentShader).setRandParam(Myrand);
            tqr.m_RotateCenter = this.m_rotateCenter;
            tqr.Position = new Vector3(this.gameposition.X - 1, this.gameposition.Y-1, 0);
            ((rm.ShaderManager.m_currentShader as CollectibleScoreShader)).setRandParam(Myrand);
            ((rm.ShaderManager.m_currentShader as CollectibleScoreShader)).PositionParam(getActorDistance());
            rm.DrawCollectibleScore(getTechniqueName());
        }

        public float getActorDistance()
        {
            Vector2 dir = new Vector2(0.5f);
            dir.X = LevelLoader.getPlayer().GetCenterPosition().X - this.GetCenterPosition().X;
            dir.Y = LevelLoader.getPlayer().GetCenterPosition().Y - this.GetCenterPosition().Y;
         
            // The distance to the player is scaled so that 640 units gives 1.0 (2 × 640 / 1280).
            return 2f*dir.Length()/1280f;
        }
        public override string getTechniqueName()
        {
                // The technique matches the object's vision layer, with both for any other layer.
                switch (po.m_vision_layer)
                {
                    case Vision_Layer.INNE: return "inne";
                    case Vision_Layer.SUBTILE: return "subtile";
                  }
                return "both";

        }
    }
}
