/*
 * Checks the particle engine's load, simulation and curves. A particle file is written as XML to a
 * temp path, read with XmlSerializable, bound into systems and emitters by uniqueId, and
 * validated. New emitters are then stepped in fixed 16 ms frames, and curves are read at chosen
 * points. The tests share ParticleControler.Instance, a singleton whose draw time NewEmiter sets
 * to 500 and whose timeline flag one test turns on and back off, so each test sets the parts of it
 * that it relies on.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NorleZa.CurveEngine.CurveType;
using NorleZa.ParticleEngine;
using NorleZa.ParticleSystem;
using ToMapEditor.Tools;
using Xunit;

namespace Tests
{
    public class NorleZaTests
    {
        // One system, one emitter, its scale X curve (straight segments) and its personal curve,
        // flat as the particle editor saves them and linked by uniqueId.
        private const string SmokeXml =
            "<ParticleSaveData xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>" +
            "<particleSystem><ParticleSystem><uniqueId>1001</uniqueId><name>smoke</name><dure>500</dure><Isinfinite>true</Isinfinite></ParticleSystem></particleSystem>" +
            "<particleEmiter><ParticleEmiter><uniqueId>1002</uniqueId><name>puff</name><parentUniqueId>1001</parentUniqueId>" +
            "<startTime>0</startTime><endTime>500</endTime><m_fusionType>MDL_PREMULTIPLIED_ALPHA</m_fusionType>" +
            "<sprite>fx\\puff.png</sprite><particleLifeTime>400</particleLifeTime></ParticleEmiter></particleEmiter>" +
            "<particlecurve>" +
            "<LanreVanCurve><uniqueId>1003</uniqueId><m_parentUniqueId>1002</m_parentUniqueId><m_represent>SCALE_X</m_represent><m_curveType>POLYLINE</m_curveType></LanreVanCurve>" +
            "<LanreVanCurve xsi:type='LanreVanEmiterCurve'><uniqueId>1004</uniqueId><m_parentUniqueId>1002</m_parentUniqueId><m_represent>PERSONNAL</m_represent></LanreVanCurve>" +
            "</particlecurve><points>" +
            "<LanreVanCurvePoint><realpositionFloat><X>0</X><Y>50</Y></realpositionFloat><m_parentID>1003</m_parentID></LanreVanCurvePoint>" +
            "<LanreVanCurvePoint><realpositionFloat><X>400</X><Y>150</Y></realpositionFloat><m_parentID>1003</m_parentID></LanreVanCurvePoint>" +
            "<LanreVanCurvePoint><realpositionFloat><X>0</X><Y>0</Y></realpositionFloat><m_parentID>1004</m_parentID></LanreVanCurvePoint>" +
            "<LanreVanCurvePoint><realpositionFloat><X>500</X><Y>0</Y></realpositionFloat><m_parentID>1004</m_parentID></LanreVanCurvePoint>" +
            "</points></ParticleSaveData>";

        // Loads and binds a file the way ParticleManager does.
        private static List<ParticleSystem> LoadSmoke()
        {
            // The file name is fixed and is overwritten on each call; the second-load test relies
            // on loading the same ids twice.
            string path = Path.Combine(Path.GetTempPath(), "norleza_smoke.xml");
            File.WriteAllText(path, SmokeXml);
            ParticleSaveData psd = XmlSerializable.LoadFromFile<ParticleSaveData>(path);
            // BindStructure links systems, emitters, curves and points through their parent ids;
            // each system's emitters are validated after binding.
            List<ParticleSystem> systems = psd.BindStructure(psd);
            foreach (ParticleSystem s in systems)
                s.ValidateAllEmiters();
            return systems;
        }

        // A new system with one emitter ready to spawn: 32 px sprite, timeline cursor inside it.
        private static ParticleEmiter NewEmiter(out ParticleSystem sys)
        {
            // The new system comes with an emitter at index 0, which all the emitter tests use.
            sys = new ParticleSystem(true);
            ParticleEmiter e = sys.m_emiters[0];
            // The 32 × 32 size is what a particle's scale reads when no scale curve is set.
            e.m_sprite = new Texture2D(null, 32, 32);
            e.MaxParticleCount = 100;
            // A draw time of 500 sits inside the emitter's spawn window; the spawn test moves it
            // to the emitter's end time to fall outside.
            ParticleControler.Instance.m_currentDrawTime = 500;
            return e;
        }

        [Fact]
        public void ParticleFileLoadsAndBinds()
        {
            List<ParticleSystem> systems = LoadSmoke();

            ParticleSystem sys = Assert.Single(systems);
            Assert.Equal("smoke", sys.name);
            Assert.Equal(500f, sys.dure);
            Assert.True(sys.Isinfinite);
            ParticleEmiter e = Assert.Single(sys.m_emiters);
            Assert.Same(sys, e.m_parent);
            Assert.Equal(FusionType.MDL_PREMULTIPLIED_ALPHA, e.m_fusionType);
            // The saved folder prefix "fx" is read back as "sprites".
            Assert.Equal("sprites\\puff.png", e.sprite);
            // The saved curve took the scale X slot and goes straight from 50 to 150 over the life.
            Assert.Equal(100f, e.m_ScaleXCurve.getValue(200), 3);
            Assert.Equal(2, e.PersonalCurve.m_CurvePoint.Count);
        }

        [Fact]
        public void EmiterSimulatesParticlesOverFrames()
        {
            ParticleSystem sys;
            ParticleEmiter e = NewEmiter(out sys);
            // The oldest survivor holds 192 ms, twelve 16 ms steps. Ages 0, 16, …, 192 make the 13
            // particles, and the next step's 208 ms passes the 200 ms life.
            e.particleLifeTime = 200;

            // One spawn per 16 ms frame; a particle dies once older than 200 ms, so 13 stay alive.
            for (int i = 0; i < 30; i++)
            {
                sys.update(0.016f);
                sys.PaintingUpdate(0.016f);
            }

            Assert.Equal(13, e.particleList.Count);
            Assert.Equal(192f, e.particleList[0].m_age);
            Assert.Equal(new Vector2(32, 32), e.particleList[0].m_scale);
        }

        [Fact]
        public void CurveGivesValuesOnLineAndCatmullRomPoints()
        {
            LanreVanCurve c = new LanreVanCurve();
            c.Add(100, 100);
            c.Add(200, 0);

            c.m_curveType = LanreVanCuvreType.LINE;
            c.GetPointList();
            // With LINE, 150 reads 0, not the 50 a straight interpolation between the two points
            // would give.
            Assert.Equal(0f, c.getValue(150));
            Assert.Equal(new Vector2(200, 0), c.m_DrawList[1].realpositionFloat);

            c.m_curveType = LanreVanCuvreType.CATMULROM;
            c.GetPointList();
            // CATMULROM leaves three curve points where two were added.
            Assert.Equal(3, c.m_CurvePoint.Count);
            Assert.Equal(100f, c.getValue(100), 3);
            Assert.Equal(62.5f, c.getValue(50), 3);
        }

        [Fact]
        public void SpawnWaitsFrameLimitStopsAtMaxAndOutsideWindow()
        {
            ParticleSystem sys;
            ParticleEmiter e = NewEmiter(out sys);
            // The first particle comes at once. The 100 ms limit holds the second one back through
            // seven steps and lets it in at the eighth.
            e.frameLimit = 100;
            e.MaxParticleCount = 2;

            for (int i = 0; i < 7; i++)
                e.PaintingUpdate(0.016f);
            Assert.Single(e.particleList);
            e.PaintingUpdate(0.016f);
            Assert.Equal(2, e.particleList.Count);
            for (int i = 0; i < 10; i++)
                e.PaintingUpdate(0.016f);
            // With at most 2 particles, ten more steps add none.
            Assert.Equal(2, e.particleList.Count);

            // resetDraw empties the list, and with the cursor at endTime nothing spawns, so the
            // end of the window is outside it.
            e.resetDraw();
            ParticleControler.Instance.m_currentDrawTime = e.endTime;
            e.PaintingUpdate(0.016f);
            Assert.Empty(e.particleList);
        }

        [Fact]
        public void ParticleDiesOnlyPastItsLifeAndFreezesOnTimeline()
        {
            ParticleSystem sys;
            ParticleEmiter e = NewEmiter(out sys);
            e.particleLifeTime = 100;
            e.PaintingUpdate(0.016f);
            ParticuleInstance p = e.particleList[0];

            e.update(0.05f);
            e.update(0.05f);
            // Two 50 ms updates bring the age to exactly the 100 ms life, and the particle still
            // lives.
            Assert.Equal(100f, p.m_age);
            Assert.Single(e.particleList);

            // While the timeline flag is on, an update past the life leaves the particle alive.
            ParticleControler.Instance.m_timeLineDraw = true;
            e.update(0.05f);
            ParticleControler.Instance.m_timeLineDraw = false;
            Assert.Single(e.particleList);

            e.update(0.05f);
            // With the flag off, the next update marks it for removal and takes it out of the
            // list.
            Assert.True(p.ToRemove);
            Assert.Empty(e.particleList);
        }

        [Fact]
        public void SecondLoadOfSameIdsLinksWithinItsFileAndShiftsIds()
        {
            ParticleSystem first = LoadSmoke()[0];
            ParticleSystem second = LoadSmoke()[0];

            // The second load gets shifted ids, and every link stays inside its own file: emitter
            // to system, curve to emitter, and points to curve.
            Assert.NotEqual(first.uniqueId, second.uniqueId);
            ParticleEmiter e = Assert.Single(second.m_emiters);
            Assert.Same(second, e.m_parent);
            Assert.Equal(second.uniqueId, e.parentUniqueId);
            LanreVanCurve curve = e.m_ScaleXCurve;
            Assert.NotSame(first.m_emiters[0].m_ScaleXCurve, curve);
            Assert.Equal(e.uniqueId, curve.m_parentUniqueId);
            Assert.Equal(2, curve.m_CurvePoint.Count);
            Assert.All(curve.m_CurvePoint, point => Assert.Equal(curve.uniqueId, point.m_parentID));
        }
    }
}
