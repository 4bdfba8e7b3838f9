/*
 * Enumerations for preview pixel layouts and for the ways a preview screen can be split into
 * panes.
 */
namespace PreViewControl.SDL2_CS
{
    public enum PreViewType
    {
        RGB = 0,
        YUV2 = 1,
        YUV420 = 2
    } 
    public enum ScreenSplitType
    {
        Normal = 0,
        LeftRightSplit = 1,
        TopBottomSplit = 2,
        SameThreeSplit = 3,
        UnSameThreeSplit = 4,
        SameFourSplit = 5,
        UnSameFourSplit = 6,
    }
}
