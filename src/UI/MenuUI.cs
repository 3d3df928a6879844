using Assets.Scripts.Game.Core;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    /// <summary>
    /// The menu with its start button, which also replays after a game over.
    /// </summary>
    public class MenuUI : MonoBehaviour
    {
        public static MenuUI inst = null;

        //界面是否显示
        public bool _isShow;

        void Awake()
        {
            inst = this;
        }

        void Start()
        {
            ShowUI();
        }

        public void ShowUI()
        {
            _isShow = true;
        }

        //开始按钮
        public void OnClickStart()
        {
            if (_isShow)
            {
                _isShow = false;
                GameManager.inst.PlayStartCarSound();
                GameManager.inst.StartGameReady();
            }
        }
    }
}
