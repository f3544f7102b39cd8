// Stand-in for SLua (SLua): the attribute that marks a class for Lua binding; nothing is bound.
namespace SLua
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum)]
    public class CustomLuaClassAttribute : System.Attribute
    {
    }
}
