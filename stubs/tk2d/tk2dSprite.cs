// Stand-in for 2D Toolkit (tk2d): tk2dSprite, tk2dSlicedSprite and tk2dClippedSprite, the sprite kinds the game pools.
public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}
