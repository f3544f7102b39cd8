/*
 * Each record pairs a cell id with the uvKey that TileSplicingSprite adds and subtracts.
 */
namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class TileSplicingUV
	{
		public int id;
		public int uvKey; // 这是个表明该TileSplicingUV的变体的位置，uv通过查表映射
	}
}
