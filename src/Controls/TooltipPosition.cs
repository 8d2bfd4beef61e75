/*
 * Names the four sides on which a tooltip can be shown.
 */
namespace OpenPhotoAlbum.Controls
{
    /// <summary>
    /// ツールチップの表示位置
    /// </summary>
    public enum TooltipPosition
    {
        Top,
        Right,
        Bottom,
        Left
    }
}
