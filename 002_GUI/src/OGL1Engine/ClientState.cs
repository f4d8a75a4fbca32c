/*
 * Write-only switches that turn OpenGL client-side color, normal, texture-coordinate and vertex
 * arrays on or off by calling gl directly. No state is stored, so nothing can be read back and
 * setting the same value repeats the call.
 */
namespace Renderer.OGL1Engine
{
    public class ClientState
    {
        public bool ColorArray
        {
            set { ChangeState(value, ClientStateArray.Color); }
        }

        public bool NormalArray
        {
            set { ChangeState(value, ClientStateArray.Normal); }
        }

        public bool TextureCoordArray
        {
            set { ChangeState(value, ClientStateArray.TextureCoord); }
        }

        public bool VertexArray
        {
            set { ChangeState(value, ClientStateArray.Vertex); }
        }

        internal ClientState() // internal to block public construction
        { }

        private void ChangeState(bool value, ClientStateArray state)
        {
            if (value)
                gl.EnableClientState(state);
            else
                gl.DisableClientState(state);
        }
    }
}
