/*
 * Two modes numbered implicitly: UseScript = 0 is the default, and LimitToQualitySetting = 1.
 */
namespace DigitalRuby.ThunderAndLightning
{
    public enum LightningBoltQualitySetting
    {
        UseScript,
        LimitToQualitySetting
    }
}
