using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using ScaleformNet;
using Xunit;

namespace Tests
{
    public unsafe class ScaleformTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "ScaleformTests_" + Guid.NewGuid().ToString("N"));

        public ScaleformTests()
        {
            Directory.CreateDirectory(m_dir);
            GFXManager.Initialize(null, Thread.CurrentThread.ManagedThreadId);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        // An uncompressed movie of 100x50 pixels; a stop() sits in the last frame when asked.
        private string WriteMovie(string name, int frames, int fps, bool stopAtEnd)
        {
            List<byte> swf = new List<byte> { (byte)'F', (byte)'W', (byte)'S', 8, 0, 0, 0, 0, 0x60, 0x00, 0x3e, 0x80, 0x00, 0x1f, 0x40, 0, (byte)fps, (byte)frames, 0 };
            for (int i = 0; i < frames; i++)
            {
                if (stopAtEnd && i == frames - 1)
                    swf.AddRange(new byte[] { 0x02, 0x03, 0x07, 0x00 });
                swf.AddRange(new byte[] { 0x40, 0x00 });
            }
            swf.AddRange(new byte[] { 0x00, 0x00 });
            string path = Path.Combine(m_dir, name);
            File.WriteAllBytes(path, swf.ToArray());
            return path;
        }

        [Fact]
        public void AnimationAdvancesToItsLastFrameAndLoops()
        {
            GFXAnimation anim = GFXManager.LoadAnimation(WriteMovie("Pl_Flyn.swf", 4, 10, false));
            anim.SetAnimation("classic_static", true);
            Assert.Equal("classic_static", anim.GetCurrentAnimationName());
            Assert.Equal(new[] { 100, 50, 4 }, new[] { anim.Width, anim.Height, anim.MaxFrame });

            anim.Advance(0.1f);
            Assert.Equal(1, anim.CurrentFrame);
            anim.Advance(0.2f);
            Assert.True(anim.IsLastFrame);
            anim.Advance(0.1f);
            Assert.Equal(0, anim.CurrentFrame);
            anim.Dispose();
        }

        [Fact]
        public void AnimationStoppedAtItsEndStaysUntilRestarted()
        {
            GFXAnimation anim = GFXManager.LoadAnimation(WriteMovie("once.swf", 3, 10, true));
            anim.Advance(1f);
            Assert.True(anim.IsLastFrame);

            anim.SetAnimation("classic_static", false);
            anim.SetAnimation("classic_static", false);
            Assert.Equal(0, anim.CurrentFrame);
            anim.Advance(0.1f);
            anim.SetAnimation("classic_static", false);
            Assert.Equal(1, anim.CurrentFrame);
            anim.SetAnimation("classic_static", true);
            Assert.Equal(0, anim.CurrentFrame);
            anim.Dispose();
        }

        [Fact]
        public void InterfaceKeepsVariablesTakesEventsAndRunsMethods()
        {
            GFXInterface ui = GFXManager.LoadInterface(WriteMovie("ScoreUI.swf", 1, 30, false));
            Assert.True(ui.SetVariable("_level0.scorePanel.scoreText.text", new GFXValue(1234)));
            Assert.Equal(1234, ui.GetVariable("_level0.scorePanel.scoreText.text").GetInt());

            ui.HandleEvent(new MouseMoveEvent(12, 34));
            ui.HandleEvent(new KeyEvent(KeyCode.Return));
            Assert.Equal(12, ui.GetVariable("_root._xmouse").GetNumber());
            Assert.Equal((int)KeyCode.Return, ui.Invoke("Key.getCode", new List<GFXValue>(), true).GetInt());
            Assert.True(ui.Invoke("_level0.playBloom", new List<GFXValue>(), true).IsUndefined());

            ui.Restart();
            Assert.True(ui.GetVariable("_level0.scorePanel.scoreText.text").IsUndefined());
            ui.Dispose();
        }

        [Fact]
        public void FSCommandOfAMovieReachesOnCommand()
        {
            GFXInterface ui = GFXManager.LoadInterface(WriteMovie("ScoreUI.swf", 1, 30, false));
            GFXFSCommandHandlerEx handler = (GFXFSCommandHandlerEx)GFXManager.GetFSCommandHandler();
            string heard = null;
            GFXFSCommandHandlerEx.FSCommandHandlerDelegateEx onCommand = (instance, command, arg) => heard = (instance == ui) + " " + command + " " + arg;
            handler.OnCommand += onCommand;

            ui.Invoke("fscommand", new List<GFXValue> { new GFXValue("ScoreValidate"), new GFXValue("3") });
            handler.OnCommand -= onCommand;
            Assert.Equal("True ScoreValidate 3", heard);
            ui.Dispose();
        }

        [Fact]
        public void ExternalInterfaceCallAnswersWhatTheHandlerSets()
        {
            GFXInterface ui = GFXManager.LoadInterface(WriteMovie("ScoreUI.swf", 1, 30, false));
            GFXExternalInterfaceEx handler = (GFXExternalInterfaceEx)GFXManager.GetExternalInterface();
            GFXExternalInterfaceEx.ExternalInterfaceDelegateEx onCall = (instance, method, args) =>
            {
                if (method == "getScore")
                    instance.SetExternalInterfaceRetVal(new GFXValue(args[0].GetInt() * 2));
            };
            handler.OnExternalInterface += onCall;

            GFXValue answer = ui.Invoke("flash.external.ExternalInterface.call", new List<GFXValue> { new GFXValue("getScore"), new GFXValue(21) }, true);
            handler.OnExternalInterface -= onCall;
            Assert.Equal(42, answer.GetInt());
            ui.Dispose();
        }

        [Fact]
        public void TextLookupIsAnsweredByOnTranslation()
        {
            GFXTranslatorEx translator = (GFXTranslatorEx)GFXManager.GetTranslator();
            GFXTranslatorEx.TranslatorDelegateEx onTranslation = (instanceName, key) => key == "SCORE_TITLE" ? instanceName + ": Score" : null;
            translator.OnTranslation += onTranslation;

            string shown = Scaleform.GFx.Translator.Translate("title", "SCORE_TITLE");
            string untranslated = Scaleform.GFx.Translator.Translate("title", "OTHER");
            translator.OnTranslation -= onTranslation;
            Assert.Equal("title: Score", shown);
            Assert.Equal("OTHER", untranslated);
        }

        [Fact]
        public void MissingMovieGivesNull()
        {
            Assert.Null(GFXManager.LoadAnimation(Path.Combine(m_dir, "SWF", "missing.swf")));
        }

        [Fact]
        public void SharedDefinitionIsFreedWithTheLastInstance()
        {
            string path = WriteMovie("Pnj_01_graby.swf", 2, 30, false);
            GFXAnimation first = GFXManager.LoadAnimation(path);
            GFXAnimation second = GFXManager.LoadAnimation(path);
            FieldInfo defField = typeof(GFXInstance).GetField("m_def", BindingFlags.NonPublic | BindingFlags.Instance);
            GFXDefinition def = (GFXDefinition)defField.GetValue(first);
            Assert.Same(def, defField.GetValue(second));

            first.Dispose();
            Assert.True(def.pMovieDef != null);
            second.Dispose();
            Assert.True(def.pMovieDef == null);
        }

        [Fact]
        public void ValuesReportTheirKind()
        {
            Assert.Equal(ScaleformNet.ValueType.VT_Int, new GFXValue(-1).GetType());
            Assert.Equal(4294967295u, new GFXValue(-1).GetUInt());
            Assert.Equal(ScaleformNet.ValueType.VT_UInt, new GFXValue(7u).GetType());
            Assert.Equal(2.5, new GFXValue(2.5).GetNumber());
            Assert.True(new GFXValue(true).IsBool() && new GFXValue(true).GetBool());
            Assert.True(new GFXValue("text").IsString());
            Assert.True(GFXValue.ValueNull.IsNull() && GFXValue.ValueUndefined.IsUndefined());
            Assert.Equal("VT_Number", new GFXValue(1.0).GetTypeString());
        }

        [Fact]
        public void FramesStepAtTheHeadersRate()
        {
            GFXAnimation anim = GFXManager.LoadAnimation(WriteMovie("rate.swf", 10, 20, false));
            anim.Advance(0.049f);
            Assert.Equal(0, anim.CurrentFrame);
            anim.Advance(0.002f);
            Assert.Equal(1, anim.CurrentFrame);
            anim.Advance(0.1f);
            Assert.Equal(3, anim.CurrentFrame);
            anim.Dispose();
        }
    }
}
