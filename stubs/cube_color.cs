// Stand-in for MonoGame's effect compiler (mgfxc), which needs Wine and cannot run here: writes the
// built cube_color effect, an .xnb for DesktopGL, to the path given as its one argument. The effect
// transforms each position by the 4 x 4 matrix WVP and colours each pixel with the interpolated
// vertex colour: one constant buffer, a GLSL vertex and pixel shader, one technique with one pass.
using System.IO;
using System.Text;

const string vertexShader = @"uniform vec4 vs_uniforms_vec4[4];
attribute vec4 vs_v0;
attribute vec4 vs_v1;
varying vec4 color;
void main()
{
    gl_Position = vec4(dot(vs_v0, vs_uniforms_vec4[0]), dot(vs_v0, vs_uniforms_vec4[1]),
        dot(vs_v0, vs_uniforms_vec4[2]), dot(vs_v0, vs_uniforms_vec4[3]));
    color = vs_v1;
}
";
const string pixelShader = @"varying vec4 color;
void main()
{
    gl_FragColor = color;
}
";

MemoryStream mgfx = new MemoryStream();
BinaryWriter writer = new BinaryWriter(mgfx);
writer.Write(Encoding.ASCII.GetBytes("MGFX"));
writer.Write((byte)10);
writer.Write((byte)0);
writer.Write(0x43554245);

// The constant buffer holds WVP, parameter 0, in its 64 bytes; the vertex shader reads it as vec4s.
writer.Write(1);
writer.Write("vs_uniforms_vec4");
writer.Write((short)64);
writer.Write(1);
writer.Write(0);
writer.Write((ushort)0);

writer.Write(2);
WriteShader(true, vertexShader);
WriteShader(false, pixelShader);

writer.Write(1);
writer.Write((byte)2);
writer.Write((byte)3);
writer.Write("WVP");
writer.Write("");
writer.Write(0);
writer.Write((byte)4);
writer.Write((byte)4);
writer.Write(0);
writer.Write(0);
for (int i = 0; i < 16; i++)
{
    writer.Write(0f);
}

writer.Write(1);
writer.Write("Technique1");
writer.Write(0);
writer.Write(1);
writer.Write("Pass1");
writer.Write(0);
writer.Write(0);
writer.Write(1);
writer.Write(false);
writer.Write(false);
writer.Write(false);
writer.Write(Encoding.ASCII.GetBytes("MGFX"));

MemoryStream content = new MemoryStream();
BinaryWriter xnb = new BinaryWriter(content);
xnb.Write7BitEncodedInt(1);
xnb.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework");
xnb.Write(0);
xnb.Write7BitEncodedInt(0);
xnb.Write7BitEncodedInt(1);
xnb.Write((int)mgfx.Length);
xnb.Write(mgfx.ToArray());

using (BinaryWriter file = new BinaryWriter(File.Create(args[0])))
{
    file.Write(Encoding.ASCII.GetBytes("XNBd"));
    file.Write((byte)5);
    file.Write((byte)0);
    file.Write(10 + (int)content.Length);
    file.Write(content.ToArray());
}

// Only the vertex shader reads the constant buffer, and it takes the position and colour of
// VertexPositionColor as vs_v0 and vs_v1.
void WriteShader(bool isVertexShader, string source)
{
    writer.Write(isVertexShader);
    writer.Write(source.Length);
    writer.Write(Encoding.ASCII.GetBytes(source));
    writer.Write((byte)0);
    writer.Write((byte)(isVertexShader ? 1 : 0));
    if (isVertexShader)
    {
        writer.Write((byte)0);
    }
    writer.Write((byte)(isVertexShader ? 2 : 0));
    if (isVertexShader)
    {
        writer.Write("vs_v0");
        writer.Write((byte)0);
        writer.Write((byte)0);
        writer.Write((short)0);
        writer.Write("vs_v1");
        writer.Write((byte)1);
        writer.Write((byte)0);
        writer.Write((short)1);
    }
}
