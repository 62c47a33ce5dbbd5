/*
 * Exercises the ScaleformNet wrapper without game content. Each test writes a tiny movie into its
 * own temporary folder, loads it as a GFXAnimation or GFXInterface, and checks one behavior: frame
 * stepping, variables, input events, restart, the fscommand and ExternalInterface callbacks, a
 * missing file, or how loaded instances share one movie definition. The constructor creates the
 * folder and initialises GFXManager for the current thread. Dispose removes the folder with every
 * file in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using ScaleformNet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// unsafe lets the last test compare the definition's pMovieDef with null.
    /// </summary>
    public unsafe class ScaleformTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a folder of its own, named
        /// by a fresh Guid.
        /// </summary>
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
            // fps and frames are written as single bytes after a cast, so values above 255 do not
            // fit.
            List<byte> swf = new List<byte> { (byte)'F', (byte)'W', (byte)'S', 8, 0, 0, 0, 0, 0x60, 0x00, 0x3e, 0x80, 0x00, 0x1f, 0x40, 0, (byte)fps, (byte)frames, 0 };
            // One block goes in per frame; with stopAtEnd, the extra bytes go in just before the
            // last frame's block.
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
        public void AnimationStoppedAtItsEndStaysUntilRestarted()
        {
            // 3 frames at 10 fps last 0.3 s, so advancing 1 s runs past the end; IsLastFrame shows
            // that the stop held the movie there.
            GFXAnimation anim = GFXManager.LoadAnimation(WriteMovie("once.swf", 3, 10, true));
            anim.Advance(1f);
            Assert.True(anim.IsLastFrame);

            // On a movie held at its end, SetAnimation without restart still sends it back to
            // frame 0; a second call leaves it there.
            anim.SetAnimation("classic_static", false);
            anim.SetAnimation("classic_static", false);
            Assert.Equal(0, anim.CurrentFrame);
            // 0.1 s is one frame at 10 fps, giving frame 1. A call without restart keeps that
            // frame, while restart = true goes back to 0.
            anim.Advance(0.1f);
            anim.SetAnimation("classic_static", false);
            Assert.Equal(1, anim.CurrentFrame);
            anim.SetAnimation("classic_static", true);
            Assert.Equal(0, anim.CurrentFrame);
            anim.Dispose();
        }

        [Fact]
        public void InterfaceKeepsVariablesTakesEventsAndRestarts()
        {
            GFXInterface ui = GFXManager.LoadInterface(WriteMovie("ScoreUI.swf", 1, 30, false));
            // The variable path need not exist in the movie: setting it succeeds and reads back as
            // an int.
            Assert.True(ui.SetVariable("_level0.scorePanel.scoreText.text", new GFXValue(1234)));
            Assert.Equal(1234, ui.GetVariable("_level0.scorePanel.scoreText.text").GetInt());

            ui.HandleEvent(new MouseMoveEvent(12, 34));
            // A mouse move at (12, 34) sets the root's _xmouse to 12.
            Assert.Equal(12, ui.GetVariable("_root._xmouse").GetNumber());

            // Restart drops the variables set before it, so the same path reads as undefined.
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
            // The text records whether the callback got this very interface, then the command and
            // its argument.
            GFXFSCommandHandlerEx.FSCommandHandlerDelegateEx onCommand = (instance, command, arg) => heard = (instance == ui) + " " + command + " " + arg;
            handler.OnCommand += onCommand;

            ui.Invoke("fscommand", new List<GFXValue> { new GFXValue("ScoreValidate"), new GFXValue("3") });
            // Unsubscribed before asserting, because the handler comes from the static manager and
            // outlives this test.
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
                // Only getScore is answered, with twice its first argument: 21 gives 42 through
                // Invoke's return value.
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
        public void MissingMovieGivesNull()
        {
            // The SWF subfolder was never created; loading gives null instead of throwing.
            Assert.Null(GFXManager.LoadAnimation(Path.Combine(m_dir, "SWF", "missing.swf")));
        }

        [Fact]
        public void SharedDefinitionIsFreedWithTheLastInstance()
        {
            string path = WriteMovie("Pnj_01_graby.swf", 2, 30, false);
            GFXAnimation first = GFXManager.LoadAnimation(path);
            GFXAnimation second = GFXManager.LoadAnimation(path);
            // m_def is private to GFXInstance, so reflection shows that two loads of one path
            // share a definition, freed only when the second instance is disposed.
            FieldInfo defField = typeof(GFXInstance).GetField("m_def", BindingFlags.NonPublic | BindingFlags.Instance);
            GFXDefinition def = (GFXDefinition)defField.GetValue(first);
            Assert.Same(def, defField.GetValue(second));

            first.Dispose();
            Assert.True(def.pMovieDef != null);
            second.Dispose();
            Assert.True(def.pMovieDef == null);
        }
    }
}
