/*
 * Four saved-setting kinds, implicitly numbered 0 through 3.
 */
namespace FileManager
{
    public enum savedSettingType
    {
        lastFocusPosition,
        lastOffloadFocus,
        lastIllumination,
        lastBrightness
    } // savedSettingType
}   // FileManager
