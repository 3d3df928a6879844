/*
 * Drives a car that moves forward at its speed every frame while the game manager reports a run,
 * turns between two fixed diagonal headings on each SwitchDir, and ends the run when it hits an
 * object tagged Wall. Awake caches the components and Start records the starting speed, so
 * ResetPos has to run after Start or it sets the speed to zero. On a wall hit, the tire trails are
 * moved under the game manager so the marks stay where they are, the rigidbody gets an explosion
 * force, and GameOver is called. ResetPos then puts the trails back under the car and restores
 * position, heading, speed and velocities.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    //小车控制类
    public class Car : MonoBehaviour
    {

        //小车单例
        public static Car inst = null;

        //小车的变形器
        public Transform _transform = null;
        //小车的游戏物体
        public GameObject _gameObject = null;
        //刚体碰撞检测器
        private Rigidbody _rigidbody = null;
        //所有效果的父对象
        public GameObject _effectsGameObject = null;


        //小车碰撞器
        private BoxCollider _boxCollider;
        //小车网格渲染
        private MeshRenderer _meshRenderer;
        //小车网格过滤器
        private MeshFilter _meshFilter;


        //小车模型id
        public int _modelID = 0;


        //速度
        public float _speed;
        //最大速度
        public float _maxSpeed;

        /// <summary>
        /// Starting speed recorded in Start so ResetPos can undo the increases made by UpdateSpeed.
        /// </summary>
        private float _initSpeed;


        //左侧轮胎
        public TrailRenderer _leftTrailRenderer = null;
        //右侧轮胎
        public TrailRenderer _rightTrailRenderer = null;

        //左侧轮胎的变形器
        public Transform _leftTrailTransform = null;
        //右侧轮胎的变形器
        public Transform _rightTrailTransform = null;

        //音频组件
        private AudioSource _audio = null;

        void Awake()
        {
            // Each Awake overwrites inst, so other scripts reach whichever car woke last.
            inst = this;
            //获取对应的组件
            _transform = transform;
            _gameObject = gameObject;
            _meshRenderer = GetComponent<MeshRenderer>();
            _meshFilter = GetComponent<MeshFilter>();
            _boxCollider = GetComponent<BoxCollider>();
            _rigidbody = _transform.GetComponent<Rigidbody>();
            _audio = _transform.GetComponent<AudioSource>();

        }

        // Use this for initialization
        void Start()
        {
            //获取初始速度
            _initSpeed =  _speed;
            
            // Effects start hidden and appear only when StartSmoke is called.
            StopSmoke();
             
        }

        

        //小车重置位置
        public void ResetPos()
        {
            _transform.position = Vector3.zero;
            // The starting heading of 45 degrees matches _isDirRight being false, so the next
            // SwitchDir turns the car to -45.
            _transform.rotation = Quaternion.Euler(0, 45, 0);

            _isDirRight = false;
            _lastPos = Vector3.zero;
            _lastRotation = Quaternion.identity;
            _speed = _initSpeed;
            // Clears the push and spin that the crash's explosion gave the rigidbody.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;

            // Clear drops the old trail points so the next run doesn't draw a streak from the
            // crash site; re-parenting and SetTrailPos then put the emitters back on the car.
            _leftTrailRenderer.Clear();
            _rightTrailRenderer.Clear();
            _leftTrailTransform.parent = this._transform;
            _rightTrailTransform.parent = this._transform;
            SetTrailPos();
        }


        //小车启动喷气效果
        public void StartSmoke()
        {
            _effectsGameObject.SetActive(true);
        }

        //小车停止喷气效果
        public void StopSmoke()
        {
            _effectsGameObject.SetActive(false);
        }

        //小车方向方向的标记
        public bool _isDirRight = false;
        //小车上次所在的位置
        public Vector3 _lastPos = Vector3.zero;
        //小车上次的旋转角度
        public Quaternion _lastRotation;

        //小车变换方向
        public void SwitchDir()
        {
            // Angles are absolute, not relative: false turns to -45 and sets true, true turns to
            // 45 and sets false, so the car only ever alternates between these two headings.
            float rotationY = 0;
            if (_isDirRight)
            {
                rotationY = 45;
                _isDirRight = false;
            }
            else
            {
                rotationY = -45;
                _isDirRight = true;
            }
            // Position and rotation are stored before the turn begins.
            _lastPos = _transform.position;
            _lastRotation = _transform.rotation;
            // The turn takes 0.3 seconds while Update keeps moving the car along its current
            // forward, so the path curves during the turn.
            _transform.DORotate(new Vector3(0, rotationY, 0), 0.3f, RotateMode.Fast);
            //播放音效
            if (engine.utils.Sounds.inst.IsSound)
            {
                // Stopping first restarts the clip from its beginning when taps come quickly.
                _audio.Stop();
                _audio.Play();
            }
        }

        //小车获取方向
        public Vector3 GetDir()
        {
            return _transform.forward;
        }

        //检查显示新手指导
        private void CheckShowTeach()
        {
            if (Player.inst.IsShowTeach() == true)
            {
                //检查射线碰撞检测
                Vector3 pos = _transform.position;
                // The ray starts 0.3 above the car's origin and reaches 5.7 units ahead, testing
                // only the Wall layer; the tip is shown on every frame a wall is within that
                // range.
                pos.y += 0.3f;
                Ray ray = new Ray(pos, _transform.forward);
                RaycastHit raycastHit = new RaycastHit();
                if(Physics.Raycast(ray,out raycastHit,5.7f,1 << LayerMask.NameToLayer("Wall")) == true)
                {
                    Assets.Scripts.Game.UI.MainUI.inst.ShowTeachTip();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Movement is along local forward and scaled by deltaTime, so speed is in units per
            // second; at speed 5 and 60 fps the car moves about 0.083 per frame.
            if (GameManager.inst.IsRun())
            {
                //让小球一直前进
                _transform.Translate(Vector3.forward * _speed * Time.deltaTime, Space.Self);
                //检查显示新手指导
                CheckShowTeach();
            }
        }

        public void OnCollisionEnter(Collision collision)
        {
            // Wall contacts count only while the run is active; the first contact point becomes
            // the explosion centre.
            if (GameManager.inst.IsRun())
            {
                //碰到了墙的 游戏结束
                if (collision.transform.CompareTag("Wall"))
                {
                    //清理尾巴
                    ClearTrail();
                    //让物体的刚体爆炸
                    Vector3 pos = collision.contacts[0].point;
                    Explode(pos);
                    //游戏结束
                    GameManager.inst.GameOver();
                }
                
            }
            
        }

        //清理弯道
        private void ClearTrail()
        {
            //将轮胎尾迹的父对象设置为游戏管理器
            _leftTrailTransform.parent = GameManager.inst.transform;
            // Once detached, the trails stay put while the car tumbles away, and ResetPos
            // re-parents them.
            _rightTrailTransform.parent = GameManager.inst.transform;
        }


        public void FHCar()
        {
        }

        //爆炸
        private void Explode(Vector3 pos)
        {
            // Velocity is zeroed first so the blast alone sets the motion; force 200–500, radius
            // 25–50 and upward modifier 100–200 are drawn at random for each crash.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.AddExplosionForce(UnityEngine.Random.Range(200f, 500f), pos,
                UnityEngine.Random.Range(25f, 50f), UnityEngine.Random.Range(100f, 200f));
        }

        //小车速度增加
        public void UpdateSpeed()
        {
            // Each call adds 0.05 until the cap: starting at 5 with a max of 6, about the 20th
            // call reaches 6 and later calls stay there.
            _speed += 0.05f;
            if (_speed >= _maxSpeed)
            {
                _speed = _maxSpeed;
            }
        }





        //小车切换网格模型
        public void SetModelID(int modelID)
        {
            this._modelID = modelID;
            ModelData modelData = ModelManager.inst.LoadModel(modelID);
            //设置网格
            _meshFilter.mesh = modelData.mesh;
            //设置材质
            _meshRenderer.material = modelData.Material;
            //设置碰撞器大小
            _boxCollider.size = modelData.size;
            //获取高度
            float y = modelData.size.y;
            //获取当前网格的中心位置
            Vector3 pos = _meshRenderer.bounds.center;
            //计算出碰撞器的位置
            pos.x = 0;
            // Only the height matters here: the collider is centred at half its height so its
            // bottom sits at local y 0, and all three components taken from bounds.center are
            // overwritten.
            pos.y = y / 2f;
            pos.z = 0;
            //碰撞器设置中心位置
            _boxCollider.center = pos;
            //一些模型大小设置
            if (modelID == 12 || modelID == 13)
            {
                // Models 12 and 13 are drawn at 0.7 scale, 34 and 27 at 0.6, and every other model
                // at full size.
                _transform.localScale = Vector3.one * 0.7f;
            }
            else if (modelID == 34 || modelID == 27)
            {
                _transform.localScale = Vector3.one * 0.6f;
            }
            else
            {
                _transform.localScale = Vector3.one;
            }
            //修改特效的位置
            Vector3 effectPos = Vector3.zero;
            //获取碰撞器的长度
            float z = _boxCollider.size.z;
            // Effects sit behind the car by half the collider's length (its size on z).
            effectPos.z -= z / 2f;
            //设置位置
            _effectsGameObject.transform.localPosition = effectPos;
            // After a crash the trails belong to the game manager and stay at the crash, so they
            // are repositioned only when the state isn't GameOver.
            if (GameManager.inst._gameState != GameState.GameOver)
            {
                //设置轮胎的位置
                SetTrailPos();
            }
        }

        //左右轮胎的位置
        private void SetTrailPos()
        {
            //碰撞器的中心点
            Vector3 center = _boxCollider.center;

            //碰撞器的高度
            float height = _boxCollider.size.y;
            //碰撞器的宽度
            float width = _boxCollider.size.x;
            //碰撞器的长度
            float length = _boxCollider.size.z;
            //获取最下方的中心点
            center.y -= height / 2f;
            //获取向后一小段距离的中心点
            center -= _transform.forward * (length / 3f);
            //轮胎的高度设置
            float trailHeight = 0.15f;
            //获取左侧轮胎的位置
            Vector3 leftPos = center - _transform.right * (width / 3f);
            // Each tire sits a third of the width to one side of the centre and a third of the
            // length behind it, with a fixed world height of 0.15 in place of the collider's
            // bottom.
            leftPos.y = trailHeight;
            //右侧轮胎的位置
            Vector3 rightPos = center + _transform.right * (width / 3f);
            rightPos.y = trailHeight;
            //设置轮胎的位置
            _leftTrailTransform.position = leftPos;
            _rightTrailTransform.position = rightPos;
            // Identity rotation aligns the emitters with the world, whatever the car's heading.
            _leftTrailTransform.rotation = Quaternion.identity;
            _rightTrailTransform.rotation = Quaternion.identity;
            
        }
    }
}
