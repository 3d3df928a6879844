using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// Camera that trails the car at a fixed offset.
    /// </summary>
    public class CameraFollow : MonoBehaviour
    {
        public static CameraFollow inst = null;
        //摄像头
        public Camera _camera = null;
        //摄像头的变形器
        private Transform _transform = null;
        //摄像头的目标
        public Transform _target = null;
        //摄像头的差值
        private Vector3 _offset = Vector3.zero;

        private Vector3 _initPos = Vector3.zero;

        void Awake()
        {
            inst = this;
            _transform = transform;
        }

        private void Start()
        {
            // Offset is captured once from the scene layout, so the camera keeps the same relative
            // position to the target it had at start.
            _offset = _target.position - _transform.position;
            _initPos = _transform.position;
        }

        public void ResetPos()
        {
            _transform.position = _initPos;
        }

        public void LateUpdate()
        {
            // Following stops when the run is not active, leaving the camera where the car crashed
            // until ResetPos returns it to its start position.
            if (GameManager.inst.IsRun())
            {
                //让摄像头跟随小球的位置
                _transform.position = _target.position - _offset;
            }
            
        }


    }
}
