// Stand-in for UnityEngine.Rendering.RenderTargetIdentifier: names a render target for command buffers.
namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        public readonly Texture texture;

        public RenderTargetIdentifier(Texture texture)
        {
            this.texture = texture;
        }

        public static implicit operator RenderTargetIdentifier(RenderTexture texture)
        {
            return new RenderTargetIdentifier(texture);
        }
    }
}
