/*
 * Stores values on an unbounded integer grid by splitting it into square blocks of blockSize by
 * blockSize cells, kept in a dictionary keyed by block coordinate. A block is allocated only when
 * Get or Add first touches it. Each access maps a point to its block key and to a non-negative
 * cell index inside that block. The class-constrained subclass reads and clears cells without
 * allocating blocks, treating null as empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SpaceArray2D
{
	/// <summary>
	/// Bad name to abstract all collision into a grid
	/// </summary>
	public class SpaceArray2D<T>
    {
        private readonly int _blockSize;
        /// <summary>
        /// Blocks stay here until Clear, even when all their cells are emptied.
        /// </summary>
        private readonly Dictionary<Vector2Int, T[,]> _data;

        public SpaceArray2D(int blockSize)
        {
            _blockSize = blockSize;
            _data = new Dictionary<Vector2Int, T[,]>();
        }

        public int BlockCount
        {
            get { return _data.Count; }
        }

        /// <summary>
        /// A missing block is created here, so reading an empty area raises BlockCount; unset cells
        /// return default(T).
        /// </summary>
        public T Get(Vector2Int point)
        {
            T[,] d = GetOrCreateData(point);
            Vector2Int reducedPt = ReducePoint(point);
            return d[reducedPt.x, reducedPt.y];
        }

        public void Add(Vector2Int point, T item)
        {
            T[,] d = GetOrCreateData(point);
            Vector2Int reducedPt = ReducePoint(point);
            d[reducedPt.x, reducedPt.y] = item;
        }

        public void Clear()
        {
            _data.Clear();
        }

        private T[,] GetOrCreateData(Vector2Int point)
        {
            Vector2Int blockPoint = GetBlockPoint(point);
            if (!_data.ContainsKey(blockPoint))
            {
                _data.Add(blockPoint, new T[_blockSize, _blockSize]);
            }

            return _data[blockPoint];
        }

        protected T[,] GetData(Vector2Int point)
        {
            Vector2Int blockPoint = GetBlockPoint(point);
            return _data.ContainsKey(blockPoint) ? _data[blockPoint] : null;
        }

        private Vector2Int GetBlockPoint(Vector2Int point)
        {
            int xSign = point.x >= 0 ? 1 : -1;
            int ySign = point.y >= 0 ? 1 : -1;
            
            // Integer division truncates toward zero, so the sign offset keeps negative points
            // apart from positive ones: with blockSize 16, x=5 gives block 1, x=-5 gives -1 and
            // x=-20 gives -2. No block has key 0.
            int blockPointX = xSign + point.x / _blockSize;
            int blockPointY = ySign + point.y / _blockSize;
            Vector2Int blockPoint = new Vector2Int(blockPointX, blockPointY);

            return blockPoint;
        }

        protected Vector2Int ReducePoint(Vector2Int point)
        {
            // The absolute remainder keeps indices in 0 to blockSize-1; with blockSize 16, x=-20
            // gives 4.
            return new Vector2Int(Mathf.Abs(point.x % _blockSize), Mathf.Abs(point.y % _blockSize));
        }
    }

    public class SpaceArray2DClass<T> : SpaceArray2D<T>
    where T : class
{
    public SpaceArray2DClass(int blockSize) : base(blockSize)
    {
    }
    
    public bool HasItem(Vector2Int point)
    {
        // GetData returns null for an untouched block instead of creating one, so this query never
        // allocates.
        T[,] d = GetData(point);
        if (d == null)
        {
            return false;
        }

        Vector2Int reducedPt = ReducePoint(point);
        return d[reducedPt.x, reducedPt.y] != null;
    }

    public void Remove(Vector2Int point)
    {
        T[,] d = GetData(point);
        if (d == null)
        {
            return;
        }

        Vector2Int reducedPt = ReducePoint(point);
        // Clearing the cell leaves its block allocated and counted in BlockCount.
        d[reducedPt.x, reducedPt.y] = null;
    }
}
}
