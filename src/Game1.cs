/*
 * Runs a single-screen demo: each Update call moves a pair of horizontal bars from right to left,
 * bobs a credit line, scrolls a long message and turns a colored cube, and each Draw call renders
 * the cube and then the 2D layers over it. All motion is counted per Update call, not by elapsed
 * time. Every bar sweep increments bar_pass, which chooses the cube's rotation pattern, so the
 * pattern changes roughly every ten sweeps. LoadContent builds the matrices and the cube buffers
 * that Update and Draw rely on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HardCorner
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Song bg_music;
        Texture2D limit_bar;
        Texture2D inside_bar;
        SpriteFont debug_font;
        SpriteFont bot_text_font;
        SpriteFont top_text_font;


        /// <summary>
        /// Screen positions in pixels. The two inside bar positions always share one X and move
        /// together, 530 pixels apart vertically.
        /// </summary>
        Vector2 top_limit_bar = new Vector2(0, 70);
        Vector2 bot_limit_bar = new Vector2(0, 600);
        Vector2 inside_bar_pos_top = new Vector2(1430, 90);
        Vector2 inside_bar_pos_bot = new Vector2(1430, 620);
        Vector2 top_text = new Vector2(1280, 20);
        Vector2 bot_text = new Vector2(20, 650);
        /// <summary>
        /// Sweep state: 1 moves the inside bars left each call, and 2 is set for one step when they
        /// pass X = -150, which sends them back to the right edge.
        /// </summary>
        int inside_front = 1;
        /// <summary>
        /// Counts completed sweeps, selects the cube rotation pattern, and returns to 0 once it
        /// reaches 100.
        /// </summary>
        int bar_pass = 0;
        /// <summary>
        /// Pixels the inside bars move left per Update call. From X = 1280 a sweep takes 32 calls,
        /// because 1280 - 45 * 32 = -160 is the first value at or below -150.
        /// </summary>
        int front_speed = 45;
        /// <summary>
        /// 1 moves the credit line up and 0 moves it down. top_text_move is 1 while scrolling and
        /// is 0 only during the wrap step.
        /// </summary>
        int bot_text_move = 1;
        int top_text_move = 1;
        /// <summary>
        /// Rotation pattern, 1 to 8, that the cube applies on each call.
        /// </summary>
        int cube_move = 1;

        Texture2D protect_bar;


        /// <summary>
        /// Receives the combined world-view-projection matrix through its WVP parameter in Draw.
        /// </summary>
        Effect cube_color;
        Matrix World;
        Matrix View;
        Matrix Projection;
        private VertexBuffer vertices;
        private IndexBuffer indices;
        /// <summary>
        /// Eight corners and 36 indices: three per triangle, two triangles per face, six faces.
        /// </summary>
        private const int number_of_vertices = 8;
        private const int number_of_indices = 36;

        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // The width of 1280 matches the X from which the bars and the scroller restart.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            bg_music = Content.Load<Song>("bg_music");
            limit_bar = Content.Load<Texture2D>("limit_bar");
            // Playback starts as soon as the song is loaded, before the remaining assets load.
            MediaPlayer.Play(bg_music);
            inside_bar = Content.Load<Texture2D>("inside_bar");

            debug_font = Content.Load<SpriteFont>("debug");
            bot_text_font = Content.Load<SpriteFont>("bot_text_font");
            top_text_font = Content.Load<SpriteFont>("top_text_font");

            cube_color = Content.Load<Effect>("cube_color");
            protect_bar = Content.Load<Texture2D>("protect_bar");

            World = Matrix.Identity;
            // The camera sits 5 units out on +Z looking at the origin. The cube's corners lie at
            // most about 1.73 units from the origin, so the cube stays between the near plane at 1
            // and the far plane at 10.
            View = Matrix.CreateLookAt(new Vector3(0f, 0f, 5f), Vector3.Zero, Vector3.Up);
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                GraphicsDevice.Viewport.AspectRatio, 1f, 10f);

            CreateCubeVertexBuffer();
            CreateCubeIndexBuffer();
        }

        protected override void UnloadContent()
        {
		
        }

        protected override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                Exit();
            }

            if (inside_bar_pos_top.X >= 1130) { inside_front = 1; }


            if (inside_front == 1)
            {
                inside_bar_pos_top.X = inside_bar_pos_top.X - front_speed;
                inside_bar_pos_bot.X = inside_bar_pos_bot.X - front_speed;
            }

            // Passing X = -150 counts one sweep. The first sweep starts at 1430 and takes 36
            // calls, since 1430 - 45 * 36 = -190.
            if (inside_bar_pos_top.X <= -150) { inside_front = 2;bar_pass++; }

            if (inside_front == 2)
            {
                // Both bars restart at the right edge in the same call, so the leftward sweep
                // resumes on the next call.
                inside_bar_pos_top.X = 1280f;
                inside_bar_pos_bot.X = 1280f;
                inside_front = 1;
            }

            // The credit line bobs one pixel per call. It starts at 650 and dips to 649, which
            // flips it to moving down in the same call. Y then increases to 670 and decreases
            // again. On reaching 650, the same call pushes it back to 651, so it cycles between
            // 651 and 670.
            if (bot_text_move == 1)
            {
                bot_text.Y = bot_text.Y - 1;
            }

            if (bot_text.Y <= 650)
            {
                bot_text_move = 0;
            }

            if (bot_text_move == 0)
            {
                bot_text.Y = bot_text.Y + 1;
            }

            if (bot_text.Y >= 670)
            {
                bot_text_move = 1;
            }

            // The message moves 5 pixels left per call and restarts at X = 1280 once it reaches
            // -15000, so one pass takes 16280 / 5 = 3256 calls.
            if (top_text_move == 1)
            {
                top_text.X = top_text.X - 5;
            }

            if (top_text.X <= -15000)
            {
                top_text_move = 0;
            }

            if (top_text_move == 0)
            {
                top_text.X = 1280;
                top_text_move = 1;
            }

            // The reset runs before the pattern choice below, so bar_pass is between 0 and 99
            // whenever it is compared.
            if (bar_pass >= 100)
            {
                bar_pass = 0;
            }

            //Cube !
            if (cube_move == 8)
            {
                // Multiplying into World keeps the accumulated orientation. This branch and the
                // following ones each add 0.05 radians per call about X, Y or both, and patterns 1
                // and 5 apply the same turn about Y.
                World *= Matrix.CreateRotationX(-0.05f);
                World *= Matrix.CreateRotationY(-0.05f);
            }

            if (cube_move == 2)
            {
                World *= Matrix.CreateRotationY(0.05f);
                World *= Matrix.CreateRotationX(0.05f);
            }

            if (cube_move == 7)
            {
                World *= Matrix.CreateRotationY(-0.05f);
                World *= Matrix.CreateRotationX(0.05f);
            }

            if (cube_move == 4)
            {
                World *= Matrix.CreateRotationY(0.05f);
                World *= Matrix.CreateRotationX(-0.05f);
            }

            if (cube_move == 6)
            {
                World *= Matrix.CreateRotationY(0.05f);
            }

            if (cube_move == 1)
            {
                World *= Matrix.CreateRotationY(-0.05f);
            }

            if (cube_move == 3)
            {
                World *= Matrix.CreateRotationX(0.05f);
            }

            if (cube_move == 5)
            {
                World *= Matrix.CreateRotationY(-0.05f);
            }

            // The values 10, 20, 30, 40, 50, 60 to 70 and 80 to 90 match no range, so cube_move
            // keeps its previous pattern for them; for example, bar_pass 65 keeps pattern 6. This
            // choice runs after the rotation above, so a new pattern shows from the next call.
            if (bar_pass >= 0 && bar_pass < 10)
            {
                cube_move = 1;
            }

            if (bar_pass > 10 && bar_pass < 20)
            {
                cube_move = 2;
            }

            if (bar_pass > 20 && bar_pass < 30)
            {
                cube_move = 3;
            }

            if (bar_pass > 30 && bar_pass < 40)
            {
                cube_move = 4;
            }

            if (bar_pass > 40 && bar_pass < 50)
            {
                cube_move = 5;
            }

            if (bar_pass > 50 && bar_pass < 60)
            {
                cube_move = 6;
            }


            if (bar_pass > 70 && bar_pass < 80)
            {
                cube_move = 7;
            }


            if (bar_pass > 90 && bar_pass < 100)
            {
                cube_move = 8;
            }




            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            GraphicsDevice.SetVertexBuffer(vertices);
            GraphicsDevice.Indices = indices;
            // XNA uses row vectors, so this product applies the world transform first, then the
            // view, then the projection.
            cube_color.Parameters["WVP"].SetValue(World * View * Projection);
            cube_color.CurrentTechnique.Passes[0].Apply();
            // Draws 12 triangles from the 8 vertices, consuming all 36 indices.
            GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, number_of_vertices, 0, 12);

            // The sprites are drawn after the cube, so the 2D layers appear over it. Within the
            // batch, later draws cover earlier ones where they overlap.
            spriteBatch.Begin();
            spriteBatch.Draw(protect_bar, Vector2.Zero, Color.White);
            spriteBatch.Draw(protect_bar, new Vector2(0, 650), Color.White);
            spriteBatch.Draw(limit_bar, top_limit_bar, Color.White);
            spriteBatch.Draw(limit_bar, bot_limit_bar, Color.White);
            spriteBatch.Draw(inside_bar, inside_bar_pos_top, Color.White);
            spriteBatch.DrawString(bot_text_font, "Code: Coder_X / Music: Tune_Y", bot_text, Color.White);
            spriteBatch.DrawString(top_text_font, "Hello Scene ! You are watching my First demo ! Coded with love and beer ! Thanks to: My Father for make me discover the world of Amiga and Cracktros ! DemoScene.fr for their advices ! Friend_Z for let me use the HardCorner ending music ! The whole Scene for existing ! IRC#demofr ! Greetings to: Razor 1911 - FairLight - farbrausch - conspiracy - Scoopex - and many others... I hope you are enjoying this nice cube spinning and spinning", top_text, Color.White);
            spriteBatch.Draw(inside_bar, inside_bar_pos_bot, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }


        private void CreateCubeVertexBuffer()
        {
            VertexPositionColor[] vertices = new VertexPositionColor[number_of_vertices];

            // Corners of a 2-unit cube centred on the origin. Indices 4 to 7 repeat 0 to 3 with Y
            // raised to 1.
            vertices[0].Position = new Vector3(-1f, -1f, -1f);
            vertices[1].Position = new Vector3(-1f, -1f, 1f);
            vertices[2].Position = new Vector3(1f, -1f, 1f);
            vertices[3].Position = new Vector3(1f, -1f, -1f);
            vertices[4].Position = new Vector3(-1f, 1f, -1f);
            vertices[5].Position = new Vector3(-1f, 1f, 1f);
            vertices[6].Position = new Vector3(1f, 1f, 1f);
            vertices[7].Position = new Vector3(1f, 1f, -1f);

            vertices[0].Color = Color.Black;
            vertices[1].Color = Color.Red;
            vertices[2].Color = Color.Yellow;
            vertices[3].Color = Color.Green;
            vertices[4].Color = Color.Blue;
            vertices[5].Color = Color.Magenta;
            vertices[6].Color = Color.White;
            vertices[7].Color = Color.Cyan;

            // The data is written once, here, from the local array.
            this.vertices = new VertexBuffer(GraphicsDevice, VertexPositionColor.VertexDeclaration, number_of_vertices, BufferUsage.WriteOnly);
            this.vertices.SetData<VertexPositionColor>(vertices);
        }

        private void CreateCubeIndexBuffer()
        {
            ushort[] indices = new ushort[number_of_indices];

            // Each face is two triangles that share a diagonal. These first six indices cover the
            // Y = -1 face, followed by the faces at Y = 1, Z = 1, Z = -1, X = -1 and X = 1.
            indices[0] = 0;
            indices[1] = 2;
            indices[2] = 3;

            indices[3] = 0;
            indices[4] = 1;
            indices[5] = 2;

            indices[6] = 4;
            indices[7] = 6;
            indices[8] = 5;

            indices[9] = 4;
            indices[10] = 7;
            indices[11] = 6;

            indices[12] = 5;
            indices[13] = 2;
            indices[14] = 1;

            indices[15] = 5;
            indices[16] = 6;
            indices[17] = 2;

            indices[18] = 0;
            indices[19] = 7;
            indices[20] = 4;

            indices[21] = 0;
            indices[22] = 3;
            indices[23] = 7;

            indices[24] = 0;
            indices[25] = 4;
            indices[26] = 1;

            indices[27] = 1;
            indices[28] = 4;
            indices[29] = 5;

            indices[30] = 2;
            indices[31] = 6;
            indices[32] = 3;

            indices[33] = 3;
            indices[34] = 6;
            indices[35] = 7;

            // Sixteen-bit indices are enough because the largest index is 7.
            this.indices = new IndexBuffer(GraphicsDevice, IndexElementSize.SixteenBits, number_of_indices, BufferUsage.WriteOnly);
            this.indices.SetData<ushort>(indices);
        }
    }
}
