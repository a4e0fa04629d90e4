/*
 * Internal interface that gives implementers read-only width, height and a RenderDimension value.
 */
namespace CALNELIA.Glow
{
    interface IDimension
    {
        int width
        {
            get;
        }
        int height
        {
            get;
        }

        RenderDimension renderDimension
        {
            get;
        }
    }
}
