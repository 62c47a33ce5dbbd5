/*
 * A fixed boss generator screen whose animations are named by a state prefix plus its own po.name.
 * It starts shut and calm, and open starts a chain that update advances on each animation's last
 * frame, from open into a looping taunt. A hit by a ProjectilFollower damages the object named
 * "boss", plays explosion particles at its center and at five world tags picked from the boss's
 * remaining life, and moves on to the dead animation. SetGfxParams maps its world position into
 * Scaleform screen space every frame.
 */
using System;
using DrateLin.Engine;
using DrateLin.Engine.ToMapParticule;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using ScaleformNet;
using DrateLin.Actor.Enemies.Projectile;

namespace DrateLin.Actor.Enemies.Boss
{
    class BossLyftGenerator : gameEnemy
    {
        ParticleGameSystem m_stateParticle;
        public BossLyftGenerator(enemy po, LevelContainer l) :
            base(po, l)
        {
            po.m_canMove = false;
            eState = EnemyState.CALM;
        }


        public override void intialise()
        {

            base.intialise();
            playSpecificAnimation("static_dyer_shut_");
        }

        public void open()
        {
            playSpecificAnimation("static_dyer_open_");
        }

        private void playSpecificAnimation(string name)
        {
            bool exist = m_apm.SetAnimation(name + po.name, true);
        }

        public override void OnCollide(GameObject obj)
        {
            // The boss is looked up on every collision, before the projectile check, because its
            // life after onHit picks the tag set below.
            BossLyft boss = LevelLoader.getObjectByName("boss") as BossLyft;
            if (obj is ProjectilFollower)
            {
                playSpecificAnimation("static_dyer_hit_");
                
                ParticleManager.forceKillParticle(m_stateParticle);
                ParticleManager.PlayParticle("boss02_generator_boom", GetCenterPosition());
                ParticleManager.PlayParticle("boss02_generator_destroyed", GetCenterPosition());
                boss.onHit();
                for (int i = 0; i < 5; i++)
                {
                    // Read after boss.onHit, so if m_life has dropped to 2 the tags are g1_00
                    // through g1_04.
                    string name_tag = "g" + (3 - boss.m_life) + "_0" + i;
                    Vector2 position = LevelLoader.getWorldTag(name_tag).getCenterPosition() * new Vector2(1, -1);
                    ParticleManager.PlayParticle("boss02_generator_boom2", position);
                }
                StopSound("Boss_02_node");
                playSound("Bosses", "Boss_02_node_dead");
            }
            base.OnCollide(obj);
        }
        public override void update(GameTime dt)
        {
            base.update(dt);
            if (m_apm.IsLastFrame)
            {
                string current = m_apm.GetCurrentAnimationName();

                if (current.CompareTo("static_dyer_open_" + po.name) == 0)
                {
                    playSpecificAnimation("static_dyer_taunt_");
                    playSound("habitants", "boss_lyft_ecran_dyer2_static_dyer_taunt_" + po.name);
                }
                // The taunt's last frame only replays its sound; the animation is not set again
                // here.
                if (current.CompareTo("static_dyer_taunt_" + po.name) == 0)
                {
                    playSound("habitants", "boss_lyft_ecran_dyer2_static_dyer_taunt_" + po.name);
                }
                if (current.CompareTo("static_dyer_hit_" + po.name) == 0)
                {
                    playSpecificAnimation("static_dyer_dead_");
                }
            }
        }

        protected override void SetGfxParams(RenderManager renderManager)
        {
            //scale
            Vector2 v = Vector2.One * renderManager.Camera.m_ResolutionZoom; //set the scale of the swf
            // Mirrors the swf horizontally for enemies facing left.
            if (po.m_direction == Direction.LEFT)
                v.X = v.X * -1;

            //translate
            Vector2 pos = GetCenterPosition();//the position of the swf with flash coordinate

            Vector2 size = renderManager.Camera.GameAreaSize * renderManager.Camera.m_resolutionRatioAndScale / 2;
            // Example: center (100, 50), camera at the origin, zoom 1 and a half area of (640,
            // 360) give screen (740, 410); the camera's Y is negated before subtracting.
            Vector2 screenpos = (pos - renderManager.Camera.Position * new Vector2(1, -1)) * renderManager.Camera.m_ResolutionZoom + size;//super important to send the position in readable scaleForm


            m_apm.SetRotation(this.angle);
            m_apm.SetScale(v.X, v.Y);
            m_apm.SetPosition(screenpos.X, screenpos.Y);
        }
    }
}
