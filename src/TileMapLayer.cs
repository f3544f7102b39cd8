/*
 * Layers with explicit values, ordered from Under = 0 up to Obscured = 3.
 */
using DraviLix;

public enum TileMapLayer  {
    Under = 0,
    Background = 1,
    Surface = 2,
    Obscured = 3,
}
