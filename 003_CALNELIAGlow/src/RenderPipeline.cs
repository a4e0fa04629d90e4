/*
 * Internal, non-serializable choice between two render pipelines: Legacy is 0 and SRP is 1.
 */
namespace CALNELIA.Glow
{
    enum RenderPipeline
    {
        Legacy,
        SRP
    }
}
