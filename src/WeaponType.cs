/*
 * None = 0 is the default, followed by Sword through DoubleSword as 1 to 6.
 */
using DraviLix;

public enum WeaponType
{
    None,
    Sword,
    Axe,
    Spear,
    Hammer,
    Bishou,
    DoubleSword,
}
