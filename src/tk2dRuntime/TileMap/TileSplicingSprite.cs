/*
 * Keeps a per-sprite list of grid cells, each paired with an accumulated uvKey. Adding to a cell
 * creates its entry or increments it. Deleting decrements the entry and drops it once it reaches
 * zero or below. Lookups fall back to a default key supplied by the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class TileSplicingSprite
	{
		public int spriteId; // 仅对打开拼接模式做支持
		public List<TileSplicingUV> splicingUVs = new List<TileSplicingUV>();

		public int GetUVKey(int _id, int _defUVKey)
		{
			TileSplicingUV _tileSplicingUV = GetTileSplicingUV(_id);
			if(_tileSplicingUV!=null)
			{
				return _tileSplicingUV.uvKey;
			}
			return _defUVKey;
		}

		private TileSplicingUV GetTileSplicingUV(int _id)
		{
			// This is a linear search that returns the first entry with a matching id, or null if
			// none matches.
			return splicingUVs.Find((TileSplicingUV _tsu)=>{return _tsu.id==_id;});
		}

		private TileSplicingUV CreateSplicingUV(int _id, int _uvKey)
		{
			TileSplicingUV _tileSplicingUV = new TileSplicingUV();
			_tileSplicingUV.id = _id;
			_tileSplicingUV.uvKey = _uvKey;
			splicingUVs.Add(_tileSplicingUV);
			return _tileSplicingUV;
		}

		public void AddUVKey(int xPos, int yPos, int defUVKey)
		{
			int id = GridMap.GetPoint(xPos, yPos);
			TileSplicingUV _tileSplicingUV = GetTileSplicingUV(id);
			if(_tileSplicingUV == null)
			{
				CreateSplicingUV(id, defUVKey);
			}
			else
			{
				// For example, adding 2 and then 4 gives 6; deleting 4 leaves 2, and deleting 2
				// more removes the entry.
				_tileSplicingUV.uvKey += defUVKey;
			}
		}

		public void DelUVKey(int xPos, int yPos, int defUVKey)
		{
			int id = GridMap.GetPoint(xPos, yPos);
			TileSplicingUV _tileSplicingUV = GetTileSplicingUV(id);
			if(_tileSplicingUV != null)
			{
				_tileSplicingUV.uvKey -= defUVKey;
				if(_tileSplicingUV.uvKey<=0)
				{
					// uvKey为0就已经是回退到了最初的状态，可以把splicingUV移除了
					splicingUVs.Remove(_tileSplicingUV);
				}
			}
		}
	}
}
