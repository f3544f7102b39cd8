/*
 * Tab pages in declaration order: info = 0, ability = 1, attribute = 2.
 */
using DraviLix;

public enum SlaveTabPage
{
    info,
    ability,
    attribute,
}
