/*
 * Breadth-first search over a four-neighbour grid from a start cell to the first cell a target
 * predicate accepts, returning the cells from start to target. The static Find overloads share one
 * lazily created instance: they set its two predicates through SetInfo, then run the instance
 * Find, which rebuilds the path through parent indices.
 */
using System;
using System.Collections.Generic;

public class FindPath
{
	public delegate bool XyNodeFun(XyNode _node);
	/// <summary>
	/// Queue entry: a cell plus the index of its parent entry in mListPath, or -1 for the start
	/// cell.
	/// </summary>
	public struct PathNode
	{
		public XyNode xy;
		public int preFix;
		public PathNode(XyNode _xy,int _prefix)
		{
			xy = _xy;
			preFix = _prefix;
		}
	}
	private XyNodeFun mFunTarget;
	private XyNodeFun mFunCanWalk;
	private List<PathNode> mListPath = new List<PathNode>();
	private HashSet<int> mHashSet = new HashSet<int>();

	public static int[] dX = { 0, 1, 0, -1,-1,-1,1,1};
	public static int[] dY = { 1, 0, -1, 0 ,-1,1,-1,1};

	public static readonly int dirCount = 4;
	private static List<int> findDir = new List<int>{ 0, 1, 2, 3};

	protected static FindPath mInstance;

	public void SetInfo(XyNodeFun _funIsTarget,XyNodeFun _funCanWalk)
	{
		mFunTarget = _funIsTarget;
		mFunCanWalk = _funCanWalk;
	}

	public List<XyNode> Find(int _sx, int _sy,int _dir)
	{
		// Puts _dir first and keeps the rest ascending, e.g. _dir 2 gives the order 2,0,1,3; this
		// mutates the static list that every call shares.
		findDir.Sort((a,b)=>
		{
			int ta = a == _dir?0:1;
			int tb = b == _dir?0:1;
			if(ta != tb)
			{
				return ta.CompareTo(tb);
			}
			return a.CompareTo(b);
		});
		mListPath.Clear();
		mHashSet.Clear();
		XyNode xyNode = new XyNode(_sx, _sy);
		// Standing on a target gives an empty path, unlike the null returned when no path is
		// found.
		if (mFunTarget(xyNode))
		{
			return new List<XyNode>();
		}
		int nNext = 0;
		mListPath.Add(new PathNode(xyNode,-1));
		mHashSet.Add(xyNode.hashVal);
		int nTargetIdx = 0;
		// mListPath is also the queue, with nNext as its head; a found target always sits at index
		// 1 or later, so 0 means not found yet.
		for (; nNext < mListPath.Count && 0 == nTargetIdx; nNext++)
		{
			PathNode node = mListPath[nNext];
			for (int i = 0; i < dirCount; ++i)
			{
				XyNode temp = new XyNode(node.xy.x + dX[findDir[i]], node.xy.y + dY[findDir[i]]);
				if(mHashSet.Contains(temp.hashVal))
				{
					continue;
				}
				if(Utils.GetCoordinateDistance(_sx,temp.x,_sy,temp.y) >= 12)
				{
					continue;
				}
				// The target test runs before the walk test, so a target cell need not be
				// walkable; when mFunCanWalk is null every cell counts as walkable.
				if (mFunTarget(temp))
				{
					nTargetIdx = mListPath.Count;
					mListPath.Add(new PathNode(temp,nNext));
					break;
				}
				
				if(null != mFunCanWalk && mFunCanWalk(temp) == false)
				{
					continue;
				}
				mHashSet.Add(temp.hashVal);
				mListPath.Add(new PathNode(temp, nNext));

			}
		}
		if (nTargetIdx > 0)
		{
			List<XyNode> tFinalPath = new List<XyNode>();
			// Follows preFix back to -1, so the result includes both the start cell and the target
			// cell.
			while (nTargetIdx >= 0)
			{
				
				tFinalPath.Add(mListPath[nTargetIdx].xy);
				nTargetIdx = mListPath[nTargetIdx].preFix;
			}
			tFinalPath.Reverse();
			return tFinalPath;
		}
		return null;
	}

	public static List<XyNode> Find(int _sx,int _sy,int _dir, XyNodeFun _funIsTarget, XyNodeFun _funCanWalk)
	{
		if(null == mInstance)
			mInstance = new FindPath();
		mInstance.SetInfo(_funIsTarget,_funCanWalk);
		return mInstance.Find(_sx,_sy,_dir);
	}
	
	public static List<XyNode> Find(int _sx, int _sy,int _dir,int _ex,int _ey, XyNodeFun _funCanWalk)
	{
		if(null == mInstance)
			mInstance = new FindPath();
		mInstance.SetInfo((_node)=>
		{
			return _node.x == _ex && _node.y == _ey;
		}, _funCanWalk);
		return mInstance.Find(_sx,_sy,_dir);
	}

}
