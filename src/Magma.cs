/// <summary>
/// A magma tile with no behaviour of its own beyond PaveFloor.
/// </summary>
public class Magma : PaveFloor
{

}
