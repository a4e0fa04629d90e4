/*
 * Internal struct that holds a RenderTexture, a RenderTargetIdentifier and an int identifier
 * together; because it is a value type, assigning it copies all three fields.
 */
using UnityEngine;
using UnityEngine.Rendering;

using Rendering = UnityEngine.Rendering;

namespace CALNELIA.Glow
{
    struct RenderTarget
    {
        internal RenderTexture renderTexture;
        internal RenderTargetIdentifier renderTargetIdentifier;
        internal int identifier;
    }
}
