/*
 * Tabs in declaration order: story = 0, achievement = 1, handbook = 2.
 */
using DraviLix;

public enum StoryTabPage
{
    story,
    achievement,
    handbook,
}
