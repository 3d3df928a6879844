using System.Collections.Generic;
using engine.pools;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// A pooled piece of the map, freed back to the pool it came from.
    /// </summary>
    public class PoolPiece : MonoBehaviour
    {
        public Transform _transform;
        public GameObject _gameObject;

        protected void Awake()
        {
            _transform = transform;
            _gameObject = gameObject;
        }

        public void Free()
        {
            Pools.Free(_gameObject, false);
        }
    }

    //树
    public class Tree : PoolPiece
    {
    }

    //墙
    public class Wall : PoolPiece
    {
    }

    //白线
    public class WhiteLine : PoolPiece
    {
    }

    /// <summary>
    /// One straight or corner with the lines, markings, walls and trees that AddLines gives it.
    /// </summary>
    public class Road : PoolPiece
    {
        public LineType _lineType;
        //创建的序号
        public int _idx;
        //小车是否已经离开
        public bool _isExit;

        public List<Line> _lines = new List<Line>();
        public List<WhiteLine> _whiteLines = new List<WhiteLine>();
        public List<Wall> _walls = new List<Wall>();
        public List<Tree> _trees = new List<Tree>();

        public void ClearRoadDatas()
        {
            _lines.Clear();
            _whiteLines.Clear();
            _walls.Clear();
            _trees.Clear();
        }

        //释放路上的所有物体和路本身
        public void FreeDatas()
        {
            _lines.ForEach(l => l.Free());
            _whiteLines.ForEach(w => w.Free());
            _walls.ForEach(w => w.Free());
            _trees.ForEach(t => t.Free());
            ClearRoadDatas();
            Free();
        }

        // The road's trigger box reaches over the car, so the car leaving the road is seen here.
        private void OnTriggerExit(Collider other)
        {
            _isExit = true;
        }
    }
}
