/*
 * Tests drive the real Game1 through SteppedGame, which runs single frames and reads or writes
 * Game1's private instance fields by name through reflection. Each test owns one game in a using
 * block, so its window, content and song are disposed before the next test starts. The frame-count
 * assertions rely on exactly one Update per RunOneFrame. The last test instead starts the built
 * program as a separate process and presses keys in its window through the xdotool command.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

// One game window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HardCorner.Tests
{
    /// <summary>
    /// The real Game1 and its content, run one frame at a time: one Update and one Draw a frame,
    /// as Run does. The constructor runs the first frame, which loads the content.
    /// </summary>
    class SteppedGame : Game1
    {
        public SteppedGame()
        {
            // Without a fixed time step, each RunOneFrame does exactly one Update however much
            // real time passed, so tests can count state changes in frames; a zero inactive sleep
            // keeps an unfocused window from stalling each step.
            IsFixedTimeStep = false;
            InactiveSleepTime = TimeSpan.Zero;
            RunOneFrame();
        }

        // MonoGame's streaming thread can restart the source of a song that is being disposed, and
        // the next game's song could get that source still playing and fail to load: stop it first.
        protected override void Dispose(bool disposing)
        {
            MediaPlayer.Stop();
            base.Dispose(disposing);
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                RunOneFrame();
            }
        }

        public T Get<T>(string field)
        {
            // GetField returns null for an unknown name, so a misspelt field fails with a
            // NullReferenceException; for value-type fields T must be the exact field type,
            // because the boxed value is unboxed.
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        public void Set(string field, object value)
        {
            typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, value);
        }

        public Color PixelAt(int x, int y)
        {
            // Only Draw runs here, not Update, so the back buffer holds the current state when the
            // one pixel is read.
            Draw(new GameTime());
            Color[] pixel = new Color[1];
            GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }
    }

    public class Game1Tests
    {
        [Fact]
        public void StartLoadsContentAndPlaysMusic()
        {
            using (SteppedGame game = new SteppedGame())
            {
                Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                foreach (string item in new[] { "bg_music", "limit_bar", "inside_bar", "protect_bar",
                    "debug_font", "bot_text_font", "top_text_font", "cube_color" })
                {
                    Assert.NotNull(game.Get<object>(item));
                }
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void CubeIsDrawnInTheMiddleAndTurnsAsBarPassSays()
        {
            using (SteppedGame game = new SteppedGame())
            {
                // The centre of the 1280 x 720 back buffer, where the cube is drawn.
                Color before = game.PixelAt(640, 360);
                Assert.NotEqual(Color.Black, before);
                game.Step(10);
                Assert.NotEqual(before, game.PixelAt(640, 360));

                // Pattern 1 turns about Y by -0.05 rad a frame.
                Matrix world = game.Get<Matrix>("World");
                game.Step(1);
                // Matrix equality is exact, so this holds only if the game multiplies by the same
                // rotation in the same order.
                Assert.Equal(world * Matrix.CreateRotationY(-0.05f), game.Get<Matrix>("World"));

                // cube_move is expected to stay 2 after bar_pass drops back to 10.
                game.Set("bar_pass", 15);
                game.Step(1);
                Assert.Equal(2, game.Get<int>("cube_move"));
                game.Set("bar_pass", 10);
                game.Step(1);
                Assert.Equal(2, game.Get<int>("cube_move"));
            }
        }

        [Fact]
        public void InsideBarsSweepLeftAndCountPasses()
        {
            using (SteppedGame game = new SteppedGame())
            {
                // Both bars start past the right edge; the expected first pass lands on frame 35,
                // when they reset to x = 1280.
                Assert.Equal(1385f, game.Get<Vector2>("inside_bar_pos_top").X);
                Assert.Equal(1385f, game.Get<Vector2>("inside_bar_pos_bot").X);
                game.Step(34);
                Assert.Equal(0, game.Get<int>("bar_pass"));
                game.Step(1);
                Assert.Equal(1, game.Get<int>("bar_pass"));
                Assert.Equal(new Vector2(1280, 90), game.Get<Vector2>("inside_bar_pos_top"));
                Assert.Equal(new Vector2(1280, 620), game.Get<Vector2>("inside_bar_pos_bot"));

                // From 99 the counter is expected to wrap to 0 on the next pass, 32 frames later,
                // rather than reach 100.
                game.Set("bar_pass", 99);
                game.Step(31);
                Assert.Equal(99, game.Get<int>("bar_pass"));
                game.Step(1);
                Assert.Equal(0, game.Get<int>("bar_pass"));
                Assert.Equal(1280f, game.Get<Vector2>("inside_bar_pos_top").X);
            }
        }

        [Fact]
        public void CreditsBobBetween650And670()
        {
            using (SteppedGame game = new SteppedGame())
            {
                float previous = game.Get<Vector2>("bot_text").Y;
                float direction = 0;
                int turns = 0;
                for (int frame = 0; frame < 50; frame++)
                {
                    game.Step(1);
                    float y = game.Get<Vector2>("bot_text").Y;
                    Assert.InRange(Math.Abs(y - previous), 0f, 1f);
                    Assert.InRange(y, 650f, 670f);
                    // Frames without movement are skipped, so a pause at either end is not counted
                    // as a turn; a change of sign only counts once a direction is known, e.g. +1,
                    // +1, -1 gives one turn.
                    if (y != previous)
                    {
                        turns += (direction != 0 && y - previous != direction) ? 1 : 0;
                        direction = y - previous;
                    }
                    previous = y;
                }
                // Up to 670, down to the bottom and up again.
                Assert.Equal(2, turns);
            }
        }

        [Fact]
        public void GreetingsScrollAndRestart()
        {
            using (SteppedGame game = new SteppedGame())
            {
                Assert.Equal(new Vector2(1275, 20), game.Get<Vector2>("top_text"));
                // At 5 pixels a frame, 1275 - 5 × 3254 = -14995; the next frame puts the text back
                // at x = 1280.
                game.Step(3254);
                Assert.Equal(-14995f, game.Get<Vector2>("top_text").X);
                game.Step(1);
                Assert.Equal(1280f, game.Get<Vector2>("top_text").X);
            }
        }

        [Fact]
        public void OnlyEscapeEndsTheProgram()
        {
            // The built program sits beside the test assembly.
            using (Process demo = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "HardCorner"))))
            {
                // --sync waits until the process has a window; only the first matching window id
                // is used.
                string window = Xdotool("search --sync --pid " + demo.Id).Split('\n')[0];
                Xdotool("windowfocus --sync " + window);
                Press("space");
                // Two seconds after space the program must still be running.
                Assert.False(demo.WaitForExit(2000));
                Press("Escape");
                Assert.True(demo.WaitForExit(10000));
                Assert.Equal(0, demo.ExitCode);
            }
        }

        // Update polls the keyboard once a frame, so the key is held for several frames.
        static void Press(string key)
        {
            Xdotool("keydown " + key);
            Thread.Sleep(300);
            Xdotool("keyup " + key);
        }

        static string Xdotool(string arguments)
        {
            // The output is read to its end before WaitForExit, so a full output pipe cannot block
            // xdotool while the test waits for it.
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true }))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output;
            }
        }
    }
}
