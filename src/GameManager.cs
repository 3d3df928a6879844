/*
 * Builds and recycles an endless zigzag track for a driving game, and runs the game's start,
 * game-over, revive and restart flow. GameManager is a singleton set in Awake. RandCreateMap lays
 * four ground tiles and an opening track, and AddLines appends each straight run or corner as
 * pooled Line objects wrapped in a Road. Between consecutive corners it also adds white edge
 * lines, walls and trees. While the state is Run, Update frees exit-flagged roads once the car is
 * far from them and appends a new straight-and-corner pair for each freed straight. ClearData must
 * run before RandCreateMap on a restart, because placement continues from _lastLine.
 */
using Assets.Scripts.Game.UI;
using engine.Ad;
using engine.pools;
using engine.utils.bmob.utils;
using engine.utils;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// Its instance is published through inst in Awake, so inst is set before any Start method in
    /// the scene runs.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// 世界方向偏移量
        /// </summary>
        public Vector3 _rightDirOffset = new Vector3(0.707f, 0f, 0.707f);

        /// <summary>
        /// Mirror of the right offset, heading at -45 degrees yaw; used for left-going lines and
        /// the pieces beside them.
        /// </summary>
        public Vector3 _leftDirOffset = new Vector3(-0.707f, 0f, 0.707f);

        public static GameManager inst;

        private Transform _transform;

        /// <summary>
        /// 游戏状态
        /// </summary>
        public GameState _gameState;

        public LayerMask _checkGroundMoveLayerMask;

        /// <summary>
        /// Scratch list for the lines made by the current AddLines call. It is cleared at the start
        /// of that call, so its contents only mean something inside it.
        /// </summary>
        private List<Line> _tmpLines = new List<Line>();

        /// <summary>
        /// Roads in creation order. ProcessRemoveRoad scans it on every running frame, and
        /// ClearData frees every entry.
        /// </summary>
        private List<Road> _roadList = new List<Road>();

        /// <summary>
        /// The four ground tiles laid by RandCreateMap. A corner with no ground under it makes
        /// AddLines move three of them around the tile under the car.
        /// </summary>
        private List<Ground> _groundList = new List<Ground>();

        /// <summary>
        /// Scratch list of the ground tiles other than the one the car stands on.
        /// </summary>
        private List<Ground> _tmpGroundList = new List<Ground>();

        public ScreenState _screenState;

        public AudioSource _audio;
        public Light _light;

        /// <summary>
        /// Most recently placed line; each new line is offset from it. Null means the next line
        /// starts at _initPos.
        /// </summary>
        private Line _lastLine;

        /// <summary>
        /// Next value handed to Road._idx. Because it is reset to 0, the first road after each
        /// rebuild gets the wider removal radius in CheckIsRemove.
        /// </summary>
        private int _createRoadIndex;
        /// <summary>
        /// Previous corner line. White lines, walls and trees are built only once a second corner
        /// exists, and they span from this corner to the new one.
        /// </summary>
        private Line _lastTwoLine;

        private int _lastAddCnt;

        /// <summary>
        /// Number of white-line pairs built since the last reset. Only the first pair, at count 0,
        /// gets the extra backward nudge.
        /// </summary>
        private int _createWhiteLineCnt;

        internal void Awake()
        {
            inst = this;
            _transform = transform;
        }

        public void PlayStartCarSound()
        {
            // Nothing plays when sound is off. Stopping first makes each call restart the clip.
            if (Sounds.inst.IsSound)
            {
                _audio.Stop();
                _audio.Play();
            }
        }

        public void StopStartCarSound()
        {
            _audio.Stop();
        }

        internal void Start()
        {
            // The track is built while still in the menu. State None makes StartGameReady pick
            // StartGame and reuse this map rather than rebuild it.
            RandCreateMap();
            _gameState = GameState.None;
            _screenState = ScreenState.Menu;
            Car.inst.SetModelID(Player.inst.GetSelectModelId());
            AutoSetShadow();
        }

        public void AutoSetShadow()
        {
            // A missing preference defaults to 1, so shadows are soft unless a value other than 1
            // was stored.
            var sha = PlayerPrefs.GetInt("isShadow", 1);
            if (sha == 1)
            {
                _light.shadows = LightShadows.Soft;
            }
            else
            {
                _light.shadows = LightShadows.None;
            }
        }

        public void StartGameReady()
        {
            _screenState = ScreenState.Main;
            MainUI.inst.ShowUI();
            // After a game over the map must be rebuilt, so the call goes to RePlayGame; otherwise
            // play starts on the map built in Start. Either call waits 0.3 seconds after the main
            // UI is shown.
            if (_gameState == GameState.GameOver)
            {
                Timers.inst.Add(0.3f, 1, (s) => { RePlayGame(); });
            }
            else
            {
                Timers.inst.Add(0.3f, 1, (s) => { StartGame(); });
            }
        }

        public void StartGame()
        {
            Car.inst.StartSmoke();
            _gameState = GameState.Run;
            MainUI.inst.ShowScoreUI();
        }

        public bool IsRun()
        {
            return _gameState == GameState.Run;
        }

        /// <summary>
        /// 清理掉创建地图的数据
        /// </summary>
        private void ClearData()
        {
            // Resetting _lastLine and _lastTwoLine makes the next AddLines start again at
            // _initPos, and its first corner gets no edge pieces.
            _createRoadIndex = 0;
            _lastLine = null;
            _lastTwoLine = null;
            _lastAddCnt = 0;
            _createWhiteLineCnt = 0;
            for (int i = 0; i < _groundList.Count; i++)
            {
                var g = _groundList[i];
                g.Free();
            }
            _groundList.Clear();
            // Roads release their contents through FreeDatas before the list is emptied.
            for (int i = 0; i < _roadList.Count; i++)
            {
                var r = _roadList[i];
                r.FreeDatas();
            }
            _roadList.Clear();
        }

        private int RandTest()
        {
            var arr = new[] { 1, 2, 3, 4 };
            return arr[Random.Range(0, arr.Length)];
        }

        /// <summary>
        /// Appends addCnt lines of one type in a row, each two offset steps past the previous line
        /// (about 2 units, since 0.707 is roughly 1/√2), and wraps them in a new Road. addCnt must
        /// be at least 1, or middleLine stays null and the road cannot be placed.
        /// </summary>
        private Road AddLines(LineType type, bool isRight, int addCnt = 1)
        {
            // Index of the line the road is centred on: 1 for 3 lines, 2 for 4.
            var middleIndex = addCnt / 2;
            Line oldFirstLine = null;
            Line oldLastLine = null;
            Line middleLine = null;

            _tmpLines.Clear();

            for (int i = 0; i < addCnt; i++)
            {
                var l = CreateLine();
                _tmpLines.Add(l);
                l.SetType(type, isRight);

                // Each line steps two offsets from the previous one, which may belong to an
                // earlier call, so consecutive roads join end to end.
                if (_lastLine != null)
                {
                    if (isRight)
                    {
                        l._transform.position = _lastLine._transform.position + (_rightDirOffset * 2f);
                    }
                    else
                    {
                        l._transform.position = _lastLine._transform.position + (_leftDirOffset * 2f);
                    }
                }
                else
                {
                    l._transform.position = _initPos;
                }

                if (i == middleIndex)
                {
                    middleLine = l;
                }

                if (type == LineType.One)
                {
                    if (i == 1)
                    {
                        oldFirstLine = l;
                    }
                    else if (i == addCnt - 2)
                    {
                        oldLastLine = l;
                    }
                }

                _lastLine = l;
            }

            var road = CreateRoad();
            road._lineType = type;

            // Roads are numbered in creation order from 0 after each reset.
            road._idx = _createRoadIndex++;
            _roadList.Add(road);

            road.ClearRoadDatas();
            road._lines.AddRange(_tmpLines);

            var newPos = new Vector3();
            // Lines are 2 offsets apart, so for an even count the centre lies one offset before
            // the middle line. For 4 lines at steps 0, 2, 4 and 6, middleIndex is 2 (step 4), and
            // the road sits at step 3, midway between 0 and 6. For an odd count the middle line is
            // already the centre.
            if (addCnt % 2 == 0)
            {
                if (isRight)
                {
                    newPos = middleLine._transform.position - _rightDirOffset;
                }
                else
                {
                    newPos = middleLine._transform.position - _leftDirOffset;
                }
            }
            else
            {
                newPos = middleLine._transform.position;
            }

            // Every road is 7 wide. A straight's length scale is 2 per line, matching the line
            // spacing (20 lines give 40), while a corner is a 7 by 7 square.
            var size = 7f;

            newPos.y = -0.33f;

            road._transform.position = newPos;
            if (type == LineType.One)
            {
                road._transform.localScale = new Vector3(size, 0.3f, addCnt * 2);
            }
            else
            {
                road._transform.localScale = new Vector3(size, 0.3f, size);
            }

            // The road takes the middle line's yaw: ±45 for straights, and 45 or 225 for corners.
            road._transform.rotation = middleLine._transform.rotation;

            if (type == LineType.Two)
            {
                // A corner with no ground within 10 units below it has run off the tiles. The tile
                // under the car stays put, and the other three are moved into the layout
                // RandCreateMap builds: one 1000 ahead along its forward axis, one 1000 to its
                // left, and one 1000 ahead of that left tile.
                if (!Physics.Raycast(newPos, Vector3.down, 10f,
                    _checkGroundMoveLayerMask))
                {
                    var pos = Car.inst._transform.position;
                    var ray = new Ray(pos, Vector3.down);
                    var hitInfo = new RaycastHit();
                    if (Physics.Raycast(ray, out hitInfo, 10f,
                        _checkGroundMoveLayerMask))
                    {
                        var ga = hitInfo.transform.GetComponent<Ground>();
                        _tmpGroundList.Clear();
                        for (int i = 0; i < _groundList.Count; i++)
                        {
                            var g = _groundList[i];
                            if (g != ga)
                            {
                                _tmpGroundList.Add(g);
                            }
                        }

                        // This needs at least three tiles besides the one hit; RandCreateMap
                        // creates four in all.
                        var g1 = _tmpGroundList[0];
                        var p1 = ga._transform.position;
                        p1 = p1 + ga._transform.forward * 1000;
                        g1.SetNewPos(p1);

                        var g2 = _tmpGroundList[1];


                        var p2 = ga._transform.position;
                        p2 = p2 + -ga._transform.right * 1000;
                        g2.SetNewPos(p2);

                        var g3 = _tmpGroundList[2];
                        var p3 = g2._transform.position;
                        p3 = p3 + g2._transform.forward * 1000;
                        g3.SetNewPos(p3);
                    }
                }
            }


            #region 白线绘制
            // A straight and the corner that ends it share one direction, so the segment between
            // two corners lies along this step.
            Vector3 stepDir = new Vector3();
            if (isRight)
            {
                stepDir = _rightDirOffset;
            }
            else
            {
                stepDir = _leftDirOffset;
            }

            if (type == LineType.Two)
            {
                if (_lastTwoLine != null)
                {
                    // Yaw 45 matches _rightDirOffset and -45 matches _leftDirOffset, so the pieces
                    // lie along the segment. addDir flips with the direction so the offsets mirror
                    // for left runs.
                    var angle = 45f;
                    var addDir = Vector3.forward;
                    if (isRight)
                    {
                        angle = 45f;
                        addDir = Vector3.forward;
                    }
                    else
                    {
                        angle = -45f;
                        addDir = -Vector3.forward;
                    }

                    // The segment runs from the previous corner to the new one, extended by 0.1
                    // step at each end. With a 3-line straight between the corners, they are 4
                    // spacings of 2 units apart, so dis ≈ 8 + 0.2 = 8.2.
                    var p1 = _lastTwoLine._transform.position;
                    var p2 = _lastLine._transform.position;

                    p1 = p1 - stepDir * 0.1f;
                    p2 = p2 + stepDir * 0.1f;
                    var dis = (p2 - p1).magnitude;

                    // Each edge line starts at p1, is turned along the segment and stretched to
                    // dis. It is then moved 3 units to one side and 3 along the local forward
                    // axis, in the opposite sense from its partner. The rotation must be set
                    // before these Space.Self translations, which follow it.
                    var wl1 = CreateWhiteLine();
                    road._whiteLines.Add(wl1);
                    wl1._transform.position = p1;
                    wl1._transform.rotation = Quaternion.Euler(0, angle, 0);
                    wl1._transform.localScale = new Vector3(1, 1, dis);
                    wl1._transform.Translate(Vector3.left * 3, Space.Self);
                    wl1._transform.Translate(-addDir * 3f, Space.Self);

                    var wl2 = CreateWhiteLine();
                    road._whiteLines.Add(wl2);
                    wl2._transform.position = p1;
                    wl2._transform.rotation = Quaternion.Euler(0, angle, 0);
                    wl2._transform.localScale = new Vector3(1, 1, dis);
                    wl2._transform.Translate(-Vector3.left * 3f, Space.Self);
                    wl2._transform.Translate(addDir * 3f, Space.Self);

                    // Only the first pair since a reset is pulled back 0.1 along the segment.
                    if (_createWhiteLineCnt == 0)
                    {
                        wl1._transform.Translate(-Vector3.forward * 0.1f, Space.Self);
                        wl2._transform.Translate(-Vector3.forward * 0.1f, Space.Self);
                    }

                    _createWhiteLineCnt++;

                    #region 墙
                    // Walls follow the same pattern 3.5 units to each side and 2.9 along addDir.
                    // They get extra forward or backward nudges per direction, and on left runs
                    // the second wall is 0.23 longer.
                    var w1 = CreateWall();
                    road._walls.Add(w1);
                    w1._transform.position = p1;
                    w1._transform.rotation = Quaternion.Euler(0, angle, 0);
                    w1._transform.localScale = new Vector3(1, 1, dis);
                    w1._transform.Translate(Vector3.left * 3.5f, Space.Self);
                    w1._transform.Translate(-addDir * 2.9f, Space.Self);
                    if (isRight)
                    {
                        w1._transform.Translate(-Vector3.forward * 0.45f, Space.Self);
                    }
                    else
                    {
                        w1._transform.Translate(Vector3.forward * 0.8f, Space.Self);
                    }

                    var w2 = CreateWall();
                    road._walls.Add(w2);
                    w2._transform.position = p1;
                    w2._transform.rotation = Quaternion.Euler(0, angle, 0);
                    w2._transform.Translate(-Vector3.left * 3.5f, Space.Self);
                    w2._transform.Translate(addDir * 2.9f, Space.Self);
                    if (isRight)
                    {
                        w2._transform.Translate(Vector3.forward * 0.7f, Space.Self);
                        w2._transform.localScale = new Vector3(1, 1, dis);
                    }
                    else
                    {
                        w2._transform.localScale = new Vector3(1, 1, dis + 0.23f);
                        w2._transform.Translate(-Vector3.forward * 0.7f, Space.Self);
                    }

                    #endregion


                    #region 树

                    // A tree always stands outside the first wall, at height 1.5, 1.8 units
                    // outward along its -right axis and 2 along its forward axis.
                    var t1 = CreateTree();
                    road._trees.Add(t1);
                    var tp1 = w1._transform.position;
                    tp1.y = 1.5f;
                    tp1 = tp1 + (-w1._transform.right * 1.8f);
                    tp1 = tp1 + w1.transform.forward * 2;
                    t1._transform.position = tp1;

                    // The mirrored tree beside the second wall is added only on about half of the
                    // segments.
                    if (Random.value > 0.5f)
                    {
                        var t2 = CreateTree();
                        road._trees.Add(t2);
                        var tp2 = w2._transform.position;
                        tp2.y = 1.5f;
                        tp2 = tp2 + w2._transform.right * 1.8f;
                        tp2 = tp2 + w2.transform.forward * 2;
                        t2._transform.position = tp2;
                    }

                    #endregion
                }

                // The new corner becomes the start of the next segment.
                _lastTwoLine = _lastLine;
            }





            #endregion

            if (type == LineType.One)
            {
                if (oldLastLine == null)
                {
                    oldLastLine = _tmpLines[_tmpLines.Count - 1];
                }
            }
            else
            {
                _lastTwoLine = _lastLine;
            }

            _lastAddCnt = addCnt;

            return road;
        }

        /// <summary>
        /// 重新开始游戏
        /// </summary>
        public void RePlayGame()
        {
            // Full restart: unlike FHGame, it also clears the player through Player.inst.Clear and
            // shows the score UI.
            ClearData();
            Player.inst.Clear();
            CameraFollow.inst.ResetPos();
            Car.inst.ResetPos();
            RandCreateMap();

            _screenState = ScreenState.Main;
            _gameState = GameState.Run;
            Car.inst.StartSmoke();
            MainUI.inst.ShowScoreUI();
        }

        public void GameOver()
        {
            StopStartCarSound();
            Sounds.inst.PlayOneShotSound("UI", "GameOver");
            var curScore = Player.inst.GetScore();
            // The current score is offered to SetMaxScore before the state changes to GameOver.
            Player.inst.SetMaxScore(curScore);
            Car.inst.StopSmoke();

            _gameState = GameState.GameOver;
            Timers.inst.Add(1f, 1, (s) =>
            {
                // One second later, the revive dialog appears only if RandAdParams("isUseFH")
                // returns true and a rewarded video is loaded; otherwise the game-over menu is
                // shown.
                var canRevive = Param.inst.RandAdParams("isUseFH")
                    && AdManager.IsLoadedRewardedVideo();
                if (canRevive)
                {
                    MainUI.inst.ShowFHDialog();
                }
                else
                {
                    ShowGameOverDialog();
                }
            });
        }

        public void ShowGameOverDialog()
        {
            MainUI.inst.HideUI();
            MenuUI.inst.ShowUI();
            _screenState = ScreenState.Menu;
            AdManager.ShowDialog("ad_rand_gameover", null);
        }

        /// <summary>
        /// 重新加载模型
        /// </summary>
        public void ReLoadCarModel()
        {
            Car.inst.SetModelID(Player.inst.GetSelectModelId());
        }

        public void FHGame()
        {
            // Revive: the map and positions are rebuilt as in RePlayGame, but Player.inst.Clear is
            // not called, so the player's data carries over.
            ClearData();
            CameraFollow.inst.ResetPos();
            Car.inst.ResetPos();
            RandCreateMap();

            _screenState = ScreenState.Main;
            _gameState = GameState.Run;
            Car.inst.StartSmoke();
        }

        /// <summary>
        /// Start of the first line, set in RandCreateMap to 15 right-offsets behind the origin,
        /// about (-10.6, 0, -10.6).
        /// </summary>
        public Vector3 _initPos;


        /// <summary>
        /// 是否立即创建方向
        /// </summary>
        private bool _isNowCreateDir;
        /// <summary>
        /// Places ground tiles in the layout that AddLines restores later: one under the car, one
        /// 1000 ahead, one 1000 to the left, and one 1000 ahead of that. It then lays the opening
        /// track and 30 more straight-and-corner pairs.
        /// </summary>
        private void RandCreateMap()
        {
            _initPos = Vector3.zero - _rightDirOffset * 15f;
            var ga1 = CreateGround();
            ga1.SetNewPos(Car.inst._transform.position);
            _groundList.Add(ga1);

            var ga2 = CreateGround();
            _groundList.Add(ga2);
            var p2 = ga1._transform.position;
            p2 = p2 + ga1._transform.forward * 1000;
            ga2.SetNewPos(p2);


            var ga3 = CreateGround();
            _groundList.Add(ga3);
            p2 = ga1._transform.position;
            p2 = p2 + -ga1._transform.right * 1000;
            ga3.SetNewPos(p2);

            var ga4 = CreateGround();
            _groundList.Add(ga4);
            p2 = ga3._transform.position;
            p2 = p2 + ga3._transform.forward * 1000;
            ga4.SetNewPos(p2);


            _isNowCreateDir = true;

            // Only this opening corner is flagged _isExit here. The flag is what lets
            // ProcessRemoveRoad free it once the car is far away. A 20-line right straight and a
            // right corner follow.
            AddLines(LineType.Two, false, 1)._isExit = true;
            AddLines(LineType.One, true, 20);
            AddLines(LineType.Two, true, 1);

            for (int i = 0; i < 30; i++)
            {
                CreateNextMap();
            }

        }

        private void CreateNextMap()
        {
            // Random.Range(2, 8) on ints returns 2 to 7 lines. The direction is the negation of
            // the flag, so the first pair after RandCreateMap goes left and later pairs alternate.
            AddLines(LineType.One, !_isNowCreateDir, Random.Range(2, 8));
            AddLines(LineType.Two, !_isNowCreateDir, 1);
            _isNowCreateDir = !_isNowCreateDir;
        }

        #region pools

        private GameObjectPool _treePool;

        /// <summary>
        /// Each pool is created lazily on first use. Trees and grounds are not parented to this
        /// object, unlike lines, roads, white lines and walls.
        /// </summary>
        private Tree CreateTree()
        {
            if (_treePool == null)
            {
                _treePool =
                    Pools.Create("p_treepool", Resources.Load<GameObject>("Prefabs/Tree1"), 50, 200);
            }

            return _treePool.Obtain().GetComponent<Tree>();
        }

        private GameObjectPool _linePool;
        public Line CreateLine()
        {
            if (_linePool == null)
            {
                _linePool =
                    Pools.Create("p_linePool", Resources.Load<GameObject>("Prefabs/Line"), 50, 200);
            }

            var line = _linePool.Obtain().GetComponent<Line>();
            line._transform.parent = _transform;
            return line;
        }

        private GameObjectPool _roadPool;
        private Road CreateRoad()
        {
            if (_roadPool == null)
            {
                _roadPool =
                    Pools.Create("p_roadPool", Resources.Load<GameObject>("Prefabs/Road"), 50, 200);
            }

            var road = _roadPool.Obtain().GetComponent<Road>();
            road._transform.parent = _transform;

            // A pooled road may carry the flag from earlier use, so it is cleared here. The flag
            // is set afterwards only for the opening corner in RandCreateMap.
            road._isExit = false;
            return road;
        }

        private GameObjectPool _whiteLinePool;

        private WhiteLine CreateWhiteLine()
        {
            if (_whiteLinePool == null)
            {
                _whiteLinePool =
                    Pools.Create("p_whitepool", Resources.Load<GameObject>("Prefabs/White"), 50, 200);
            }

            var line = _whiteLinePool.Obtain().GetComponent<WhiteLine>();
            line._transform.parent = _transform;
            return line;
        }

        private GameObjectPool _wallPool;

        private Wall CreateWall()
        {
            if (_wallPool == null)
            {
                _wallPool =
                    Pools.Create("p_wallPool", Resources.Load<GameObject>("Prefabs/Wall"), 50, 200);
            }

            var wall = _wallPool.Obtain().GetComponent<Wall>();
            wall._transform.parent = _transform;
            return wall;
        }

        private GameObjectPool _groundPool;

        private Ground CreateGround()
        {
            if (_groundPool == null)
            {
                _groundPool =
                    Pools.Create("p_groundPool", Resources.Load<GameObject>("Prefabs/Ground"), 50, 200);
            }

            return _groundPool.Obtain().GetComponent<Ground>();
        }
        #endregion


        private bool CheckIsRemove(Road road)
        {
            var carPos = Car.inst._transform.position;
            var trackPos = road._transform.position;
            // Compares squared distances: 1000 is about 31.6 units, and the first road, idx 0,
            // waits until about 70.7 units (5000).
            return (carPos - trackPos).sqrMagnitude > (road._idx > 0 ? 1000 : 5000);
        }

        private void ProcessRemoveRoad()
        {
            // Iterating backwards keeps RemoveAt from skipping entries. Roads that CreateNextMap
            // appends land past i, so they are not visited in this pass.
            for (int i = _roadList.Count - 1; i >= 0; i--)
            {
                var road = _roadList[i];
                if (road._isExit)
                {
                    if (CheckIsRemove(road))
                    {
                        road.FreeDatas();
                        _roadList.RemoveAt(i);

                        // Each freed straight adds one new straight-and-corner pair at the far end
                        // of the track.
                        if (road._lineType == LineType.One)
                        {
                            CreateNextMap();
                        }
                    }
                }
            }
        }

        void Update()
        {
            // Roads are freed only while the game state is Run.
            if (IsRun())
            {
                ProcessRemoveRoad();
            }
        }
    }


    /// <summary>
    /// Pooled ground tile that caches its transform and GameObject in Awake.
    /// </summary>
    public class Ground : MonoBehaviour
    {
        public Transform _transform;
        public GameObject _gameObject;

        void Awake()
        {
            _transform = transform;
            _gameObject = gameObject;
        }

        public void SetNewPos(Vector3 pos)
        {
            // Keeps the tile's own height, so only X and Z follow the given position.
            pos.y = _transform.position.y;
            _transform.position = pos;
        }

        public void Free()
        {
            Pools.Free(_gameObject, false);
        }
    }


    public class Line : MonoBehaviour
    {
        public Transform _transform;
        public GameObject _gameObject;

        //类型为1的Geometry
        public GameObject _oneGameObject;

        //类型为2的Geometry
        public GameObject _twoGameObject;

        /// <summary>
        /// 为true为往右
        /// </summary>
        public bool _isDirRight;

        void Awake()
        {
            _transform = transform;
            _gameObject = gameObject;
        }

        /// <summary>
        /// Shows the geometry for the given type and sets the heading. Straights face ±45 degrees
        /// yaw; corners face 45 when turning right, or 225 (45 plus a half turn) when turning left.
        /// </summary>
        public void SetType(LineType type, bool isDirRight)
        {
            _isDirRight = isDirRight;
            if (type == LineType.One)
            {
                _oneGameObject.SetActive(true);
                _twoGameObject.SetActive(false);

                if (isDirRight)
                {
                    _transform.rotation = Quaternion.Euler(0, 45, 0);
                }
                else
                {
                    _transform.rotation = Quaternion.Euler(0, -45, 0);
                }
            }
            else if (type == LineType.Two)
            {
                _oneGameObject.SetActive(false);
                _twoGameObject.SetActive(true);

                if (isDirRight)
                {
                    _transform.rotation = Quaternion.Euler(0, 45, 0);
                }
                else
                {
                    _transform.rotation = Quaternion.Euler(0, 225, 0);
                }
            }
        }

        public void Free()
        {
            Pools.Free(_gameObject, false);
        }
    }

    public class ModelData
    {
        public Mesh mesh;
        public Material Material;
        public Vector3 size;
    }
}
