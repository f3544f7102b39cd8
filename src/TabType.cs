/*
 * Main tabs numbered implicitly, from Player = 0 through Story = 4.
 */
using DraviLix;

public enum TabType 
{
    Player,
    Skill, 
    Slave,
    Forge,
    Story,
}
